/*
 * Drives the print dialogs FormPrintText2, FormPrintTextTest and FormCodepageTestPrint against a
 * StandIn started with a model and, where given, a mode, then checks StandIn's Log for the
 * commands and bytes it received. Each test builds the dialog, hands it the BasePrinter from the
 * StandIn through SetPrinter, shows it modally, and clicks its buttons from the handler that
 * Ui.Run passes the open form to. Clicking btnClose inside that handler is what lets ShowDialog
 * return, so the asserts only run once the dialog is gone.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>Complex test, print text and code page test print against the stand-in.</summary>
    public class PrintDialogTests
    {
        /// <summary>
        /// btnPrint must be clicked before btnClose, because the close ends ShowDialog and nothing
        /// more can be clicked after it.
        /// </summary>
        private static void Print(Form dialog)
        {
            Ui.Run(() => dialog.ShowDialog(), f => { Ui.Click(f, "btnPrint"); Ui.Click(f, "btnClose"); });
        }

        [Fact]
        public void ComplexTestPrintsStylesBarcodeQrInChineseThenFeedsAndCuts()
        {
            using (var stand = new StandIn("--model", "TP806"))
            {
                BasePrinter printer = stand.Printer("TP806");
                var text = new FormPrintText2(false);
                text.SetPrinter(printer);
                Print(text);
                // The whole log is the assert message, so a failure shows everything StandIn
                // received.
                Assert.True(stand.Saw("GS V cut"), stand.Log);
                string log = stand.Log;
                Assert.Contains("FS & Chinese mode on", log);
                Assert.Contains("c6 d5 cd a8 ce c4 d7 d6", log);   // 普通文字
                // Each entry is only matched as a substring of the log, so the test checks that
                // every style was sent but not their order.
                foreach (string style in new[] { "1b 45 01", "1b 2d 01", "1d 21 11", "1b 61 01", "GS k barcode", "1d 28 6b 03 00 31 51 30", "ESC d feed" })
                {
                    Assert.Contains(style, log);
                }
                // After printing, the dialog must not leave the port open.
                Assert.False(printer.IsPortOpen);
            }
        }

        [Theory]
        [InlineData("tsc", "HY58", "label printed", "QRCODE")]     // two-protocol model answering as TSC
        [InlineData("esc", "HY58", "GS V cut", "GS ( k QR code")]  // the same model answering as ESC/POS
        [InlineData("esc", "DL-581PW", "GS V cut", null)]          // NCapQRCode: no QR code
        public void ComplexTestFollowsProtocolAndQrCapability(string mode, string model, string end, string qr)
        {
            using (var stand = new StandIn("--mode", mode, "--model", model))
            {
                var text = new FormPrintText2(true);
                text.SetPrinter(stand.Printer(model));
                Print(text);
                Assert.True(stand.Saw(end), stand.Log);
                // The text is quoted in tsc mode and bar-delimited otherwise, so this checks which
                // command set carried the Double size line.
                Assert.Contains(mode == "tsc" ? "\"Double size\"" : "|Double size|", stand.Log);
                // A null qr forbids QR anywhere in the log, which is stricter than checking for
                // one missing command.
                if (qr == null) Assert.DoesNotContain("QR", stand.Log);
                else Assert.Contains(qr, stand.Log);
            }
        }

        [Fact]
        public void PrintTextSendsTheLinesAsTypedThenFeedsAndRefusesAnEmptyBox()
        {
            using (var stand = new StandIn("--model", "TP806"))
            {
                var test = new FormPrintTextTest();
                test.SetPrinter(stand.Printer("TP806"));
                var messages = new List<string>();
                Ui.Run(() => test.ShowDialog(), f =>
                {
                    // A space and a line break count as an empty box, so this click must raise
                    // can_tBeNull and send nothing.
                    Ui.Get<TextBox>(f, "txtText").Text = " \r\n";
                    // This click raises a message, so it runs inside its own Ui.Run, whose
                    // Ui.Answer handler gathers the text into messages.
                    Ui.Run(() => Ui.Click(f, "btnPrint"), Ui.Answer(messages));
                    Ui.Get<TextBox>(f, "txtText").Text = "Hello\r\n你好";
                    // This click has no nested Run, so it must raise no message; messages ends up
                    // holding only the first one.
                    Ui.Click(f, "btnPrint");
                    Ui.Click(f, "btnClose");
                });
                Assert.Equal(new[] { string.Format(MyResources.can_tBeNull, "Text to print") }, messages);
                Assert.True(stand.Saw("ESC d feed"), stand.Log);
                Assert.Contains("FS & Chinese mode on", stand.Log);
                Assert.Contains("|Hello|", stand.Log);
                Assert.Contains("c4 e3 ba c3", stand.Log);           // 你好 in GB18030
                Assert.DoesNotContain("<- 20 ", stand.Log);          // the blank box sent nothing
            }
        }

        [Theory]
        [InlineData("KP806", "16 ", "|PQRSTUVWXYZ", true)]         // 80 mm, cuts: 48 a line
        [InlineData("DL-581PW", "46 ", "|@ABCDEFGHIJ", false)]      // 58 mm, no cut: 32 a line
        public void CodePageTestPrintsTheChosenPageAsWideAsThePaper(string model, string page, string secondLine, bool cut)
        {
            using (var stand = new StandIn("--model", model))
            {
                // Both flags depend on whether the model appears in a comma-separated GlobalConst
                // list, and the added commas stop one name from matching inside a longer one.
                var print = new FormCodepageTestPrint(GlobalConst.IsbtnCutPaper10Times.Contains("," + model + ","), GlobalConst.Use58mm.Contains("," + model + ","));
                print.SetPrinter(stand.Printer(model));
                Ui.Run(() => print.ShowDialog(), f =>
                {
                    ComboBox box = Ui.Get<ComboBox>(f, "cmbCodePage");
                    // FindString matches by prefix, so the trailing space in page picks the entry
                    // for that number rather than a longer number that starts the same way.
                    box.SelectedIndex = box.FindString(page);
                    Ui.Click(f, "btnPrint");
                    Ui.Click(f, "btnClose");
                });
                Assert.True(stand.Saw("ESC d feed"), stand.Log);
                // Trim drops the space that was only there for the prefix match.
                Assert.Contains("ESC t code page " + page.Trim(), stand.Log);
                Assert.Contains("|CODE PAGE " + page, stand.Log);
                // The second line's text shows where the first line broke, which depends on
                // whether the paper is 58 mm or 80 mm.
                Assert.Contains(secondLine, stand.Log);
                Assert.Contains(" fe ff  |", stand.Log);
                // Equal rather than True, so a cut on a model that must not cut fails the test
                // too.
                Assert.Equal(cut, stand.Saw("GS V cut"));
            }
        }
    }
}
