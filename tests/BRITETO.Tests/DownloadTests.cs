using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using BRITETO.Printer.Settings;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>Image downloads (normal, flash, TSC), NV image management and file downloads against the stand-in.</summary>
    public class DownloadTests
    {
        /// <summary>
        /// Static initializers run in text order, so Dir exists before Box and Wide write their
        /// files into it; CreateDirectory leaves an existing folder as it is, so later runs reuse
        /// it.
        /// </summary>
        private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DownloadTests")).FullName;
        // 200x80 BMP with a black box at x 8-23, y 0-59 (first raster row 00 ff ff 00 ...);
        // 800x100 PNG, left half black, right half transparent.
        private static readonly string Box = Image("box.bmp", ImageFormat.Bmp, 200, 80, new Rectangle(8, 0, 16, 60));
        /// <summary>
        /// Scaled to the paper width with its ratio kept, 800x100 becomes 576x72 on 576 dots (100 *
        /// 576 / 800 = 72) and 384x48 on 384 dots, the sizes the image download theory expects.
        /// </summary>
        private static readonly string Wide = Image("wide.png", ImageFormat.Png, 800, 100, new Rectangle(0, 0, 400, 100));

        /// <summary>
        /// Draws a w by h image with one black rectangle, saves it under Dir over any earlier file
        /// of that name and returns the full path.
        /// </summary>
        private static string Image(string name, ImageFormat format, int w, int h, Rectangle black)
        {
            using (var bmp = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The PNG gets a transparent background, which gives Wide its transparent
                    // right half; the BMP gets white.
                    g.Clear(format == ImageFormat.Png ? Color.Transparent : Color.White);
                    g.FillRectangle(Brushes.Black, black);
                }
                // Saved before the bitmap is disposed at the end of the using block.
                bmp.Save(Path.Combine(Dir, name), format);
            }
            return Path.Combine(Dir, name);
        }

        /// <summary>Shows the dialog, puts the paths in its file box, clicks Download; returns the message shown.</summary>
        private static string Download(Form dialog, params string[] paths)
        {
            var messages = new List<string>();
            // The outer handler gets the dialog once it is shown; the inner Ui.Run presses
            // Download and lets Ui.Answer record each message box text into messages.
            Ui.Run(() => dialog.ShowDialog(), f =>
            {
                // Lines takes one path per line, so several images go into a single download.
                Ui.Get<TextBox>(f, "txtFileName").Lines = paths;
                Ui.Run(() => Ui.Click(f, "btnDownload"), Ui.Answer(messages));
                // Closing the dialog ends ShowDialog, so the outer Ui.Run can return.
                Ui.Click(f, "btnClose");
            });
            // Only the first message is returned; a download that shows none makes this index
            // throw and fails the test.
            return messages[0];
        }

        /// <summary>
        /// The rows cover an 80 mm and a 58 mm model; wide is the size Wide must be stored at on
        /// that paper.
        /// </summary>
        [Theory]
        [InlineData("TP806", "576x72")]    // 80 mm: 576 dots
        [InlineData("MLP2", "384x48")]     // Use58mm: 384 dots
        public void ImageDownloadPrintsEachImageOnceNoWiderThanThePaper(string model, string wide)
        {
            using (var stand = new StandIn("--model", model))
            {
                BasePrinter printer = stand.Printer(model);
                // false and 0 ask for a normal (not flash) download under protocol 0, the ESC/POS
                // value; the flash and TSC tests change these arguments.
                Assert.Equal(MyResources.sendCodeSuccess, Download(new FormDownloadImages(printer, false, 0), Box, Wide));
                Assert.True(stand.Saw("graphics print download image '02'"), stand.Log);
                // The expected bytes end with Box's first raster row at one bit per dot: dots 0-7
                // white give 00, dots 8-23 black give ff ff, dots 24-31 white give 00.
                Assert.Contains("<- 1d 38 4c db 07 00 00 30 53 30 30 31 01 c8 00 50 00 31 00 ff ff 00 00", stand.Log);
                // Box at 200x80 already fits the paper, so it is stored at its own size under key
                // 01, and Wide takes key 02.
                Assert.Contains("graphics store download image '01' 200x80\n<- 1d 28 4c 06 00 30 55 30 31 01 01", stand.Log);
                Assert.Contains("graphics store download image '02' " + wide + "\n", stand.Log);
                // The dialog leaves the port closed once the download is done.
                Assert.False(printer.IsPortOpen);
            }
        }

        [Fact]
        public void ImageDownloadUnderTscSendsOneBitBmpFiles()
        {
            using (var stand = new StandIn("--mode", "tsc"))
            {
                Download(new FormDownloadImages(stand.Printer("HY58"), false, 1), Box);
                // A 1-bit BMP has a 14-byte file header, a 40-byte info header and two 4-byte
                // palette entries (62 bytes); each 200-dot row takes 25 bytes, padded to 28, over
                // 80 rows.
                Assert.True(stand.Saw("DOWNLOAD file \"BOX.BMP\" 2302 bytes"), stand.Log);   // 62 + 28 * 80
                // The TSC command carries the upper-case name and the size, and the data after it
                // starts with the BMP signature BM, so the whole file is sent.
                Assert.Contains("|DOWNLOAD F,\"BOX.BMP\",2302,BM", stand.Log);
            }
        }

        [Fact]
        public void FlashDownloadReplacesTheStoredImagesUnderKeyCodes()
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                // A flash download reports the key codes it stored, numbered from 01 in file
                // order.
                Assert.Equal(string.Format(MyResources.imagesStored, "01, 02"), Download(new FormDownloadImages(printer, true, 0), Box, Wide));
                // The second download stores only Wide and gets key 01 again.
                Assert.Equal(string.Format(MyResources.imagesStored, "01"), Download(new FormDownloadImages(printer, true, 0), Wide));
                // The log shows every NV image deleted before Wide is stored, which is why 02 does
                // not survive.
                Assert.Contains("graphics delete all NV images\n<- 1d 38 4c 4b 14 00 00 30 43 30 30 31 01 40 02 48 00 31", stand.Log);
                byte[] reply = new byte[16];
                // A direct query after both dialogs; the reply is read on the same port and
                // ClosePort releases it afterwards.
                printer.SendSimpleCommand(new byte[] { 0x1d, 0x28, 0x4c, 0x04, 0x00, 0x30, 0x40, 0x4b, 0x43 });
                // ReadDataS returns how many bytes it read, and only that many are compared below.
                int length = printer.ReadDataS(ref reply, 0, reply.Length);
                printer.ClosePort();
                Assert.Equal(new byte[] { 0x37, 0x70, 0x30, 0x31, 0 }, reply.Take(length));   // only '01' is left
            }
        }

        [Fact]
        public void ManageImagesListsPrintsAndDeletesTheStoredKeyCodes()
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                // A flash download stores Box under 01 and Wide under 02 before the manage dialog
                // opens.
                Download(new FormDownloadImages(printer, true, 0), Box, Wide);
                var images = new FormManageImages();
                // Protocol 0 is ESC/POS, the only protocol this dialog accepts.
                images.SetPrinter(printer, false, 0);
                var messages = new List<string>();
                var lists = new List<string>();
                Ui.Run(() => images.ShowDialog(), f =>
                {
                    ListBox list = Ui.Get<ListBox>(f, "lstKeyCodes");
                    lists.Add(string.Join(",", list.Items.Cast<string>()));
                    // With nothing selected, Print shows selectKeyCode, the only message the whole
                    // sequence produces.
                    Ui.Run(() => Ui.Click(f, "btnPrint"), Ui.Answer(messages));
                    // Printing and deleting 01 leaves 02; Delete all then empties the list, giving
                    // the three snapshots checked below.
                    list.SelectedIndex = 0;
                    Ui.Click(f, "btnPrint");
                    Ui.Click(f, "btnDelete");
                    lists.Add(string.Join(",", list.Items.Cast<string>()));
                    Ui.Click(f, "btnDeleteAll");
                    lists.Add(string.Join(",", list.Items.Cast<string>()));
                    Ui.Click(f, "btnClose");
                });
                Assert.Equal(new[] { "01,02", "02", "" }, lists);
                Assert.Equal(new[] { MyResources.selectKeyCode }, messages);
                Assert.Contains("graphics print NV image '01'\n<- 1d 28 4c 04 00 30 42 30 31", stand.Log);
                Assert.Contains("graphics delete all NV images\n<- 1d 28 4c 04 00 30 40 4b 43", stand.Log);
                Assert.False(printer.IsPortOpen);
            }
        }

        [Theory]
        [InlineData("tsc", 1)]
        [InlineData("star", 2)]
        public void ManageImagesIsRefusedOutsideEscPos(string mode, int protocol)
        {
            using (var stand = new StandIn("--mode", mode))
            {
                var images = new FormManageImages();
                images.SetPrinter(stand.Printer("TP806"), false, protocol);
                var messages = new List<string>();
                // Ui.Answer takes the refusal shown as the dialog opens; the form handler then
                // finds Delete all disabled and closes the dialog.
                Ui.Run(() => images.ShowDialog(), Ui.Answer(messages), f => { Assert.False(Ui.Get<Button>(f, "btnDeleteAll").Enabled); f.Close(); });
                Assert.Equal(new[] { protocol == 1 ? MyResources.NoTSCFunction : MyResources.NoSTARFunction }, messages);
                Assert.False(stand.Saw("<-"), stand.Log);
            }
        }

        [Fact]
        public void BadOrMissingFilesAreRefusedAndNothingIsSent()
        {
            // notimage.bmp holds plain text under an image name, and missing.bin is never created.
            string text = Path.Combine(Dir, "notimage.bmp"), missing = Path.Combine(Dir, "missing.bin");
            File.WriteAllText(text, "hello");
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                // Box is valid and listed first, yet nothing is sent, so every file is checked
                // before any download begins.
                Assert.Equal(string.Format(MyResources.NotAnImage, text), Download(new FormDownloadImages(printer, false, 0), Box, text));
                Assert.Equal(string.Format(MyResources.FileNotFound, missing), Download(new FormDownloadImages(printer, true, 0), missing));
                // An empty file box asks for a file.
                Assert.Equal(MyResources.chooseFile, Download(new FormDownloadImages(printer, false, 0), ""));
                Assert.Equal(string.Format(MyResources.FileNotFound, missing), Download(new FormDownloadFonts(printer, "RFID"), missing));
                Assert.False(stand.Saw("<-"), stand.Log);
            }
        }

        /// <summary>
        /// what sets the dialog's kind and title, with the empty string meaning a font; tsc selects
        /// the TSC path.
        /// </summary>
        [Theory]
        [InlineData("", false, "esc", "Download font")]
        [InlineData("RFID", false, "esc", "Download RFID")]
        [InlineData("WebPage", false, "esc", "Download WebPage")]
        [InlineData("", true, "tsc", "Download font")]
        public void FileDownloadSendsTheFileAsItIs(string what, bool tsc, string mode, string title)
        {
            string file = Path.Combine(Dir, "font.bin");
            // 3000 'F' characters make a file whose bytes are all 0x46, easy to count in the log.
            File.WriteAllText(file, new string('F', 3000));
            using (var stand = new StandIn("--mode", mode, "--model", "MLP2"))
            {
                var dialog = new FormDownloadFonts(stand.Printer("MLP2"), what, tsc);
                Assert.Equal(title, dialog.Text);
                Assert.Equal(MyResources.sendCodeSuccess, Download(dialog, file));
                // 3027 matches the 3000 file bytes plus the 27 characters of a DOWNLOAD
                // F,"font.bin",3000, header like the one logged for BOX.BMP.
                Assert.Equal(tsc ? 3027 : 3000, Ui.Get<ProgressBar>(dialog, "progressBar1").Value);
                if (tsc)
                {
                    Assert.True(stand.Saw("DOWNLOAD file \"font.bin\" 3000 bytes"), stand.Log);
                    return;
                }
                // The stand-in logs the raw bytes as text pieces (long ones as "... (n bytes)"): together the file.
                int received = 0;
                // Bytes can still arrive after the dialog returns, so the log is rescanned every
                // 50 ms, at most 40 times (2 s), until 3000 are counted.
                for (int i = 0; i < 40 && received < 3000; i++, System.Threading.Thread.Sleep(50))
                {
                    received = Regex.Matches(stand.Log, @"<- ((?:46 ?)+)(?:\.\.\. \((\d+) bytes\))?").Cast<Match>()
                        .Sum(m => m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : m.Groups[1].Value.Trim().Split(' ').Length);
                }
                Assert.Equal(3000, received);
            }
        }
    }
}
