/*
 * Drives the real main window, FormFunctionTest, against a StandIn on its link. Each test checks
 * what a device job sent by searching the StandIn's Log for hex byte text or printer command text,
 * and checks the messages the job showed. Click opens the window for a program type and model,
 * presses one button and collects each message with the answer given to it. Tests that need a
 * sub-dialog pass Ui.Run a handler that works the dialog and then closes it. Every test builds its
 * own StandIn inside using, so each log it reads belongs to that test alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>The main window's own device jobs, clicked with the stand-in on the port.</summary>
    public class DeviceJobTests
    {
        /// <summary>
        /// Regex.Escape makes the text literal, so this counts plain occurrences. A short text such
        /// as "1b 70 0" also matches any longer run that starts with it.
        /// </summary>
        private static int Count(StandIn standIn, string text)
        {
            return Regex.Matches(standIn.Log, Regex.Escape(text)).Count;
        }

        /// <summary>Clicks a main-window button for the model and returns the messages it showed.</summary>
        private static List<string> Click(StandIn standIn, string model, string button, string programType = "-Factory", params DialogResult[] answers)
        {
            // One Ui.Answer is built per entry of answers, so callers pass one answer for each
            // dialog they expect, in order. texts gathers what those dialogs said.
            var texts = new List<string>();
            FormFunctionTest form = MainWindow.Open(programType, model, standIn.Link);
            Ui.Run(() => MainWindow.Press(form, button), answers.Select(a => Ui.Answer(texts, a)).ToArray());
            form.Close();
            return texts;
        }

        /// <summary>
        /// Each row names the StandIn's mode, a model, a button and text that must appear in the
        /// log. The same button sends different bytes per mode, and DP-24 appears under both esc
        /// and tsc, so the bytes follow the detected protocol rather than the model.
        /// </summary>
        [Theory]
        [InlineData("esc", "TP806", "btnPrintConfigInfo", "1d 28 41 02 00 00 02")]
        [InlineData("tsc", "DK888", "btnPrintConfigInfo", "SELFTEST")]
        [InlineData("star", "SM-L200", "btnPrintConfigInfo", "1d 1e 7b 7d 00")]
        [InlineData("esc", "TP806", "btnCharacterTest", "1d 28 41 02 00 00 03")]
        [InlineData("star", "SM-L200", "btnCharacterTest", "1d 1e 7b 7d 01")]
        [InlineData("esc", "TP806", "btnCodePageTest", "12 30")]
        [InlineData("esc", "TP806", "btnBlockPrint", "12 56")]
        [InlineData("esc", "DP-24", "btnBlockPrint", "1b 1b 04")]
        [InlineData("tsc", "DP-24", "btnBlockPrint", "ZZZDENSITYTST")]
        [InlineData("esc", "TP806", "btnBarcodeTest", "12 57")]
        [InlineData("star", "SM-L200", "btnBarcodeTest", "1d 1e 7b 7d 02")]
        public void TestButtonsSendTheBytesOfTheDetectedProtocol(string mode, string model, string button, string sent)
        {
            using (var standIn = new StandIn("--mode", mode))
            {
                Click(standIn, model, button);
                // The log is passed as the failure message, so a miss shows what was actually
                // sent.
                Assert.True(standIn.Saw(sent), standIn.Log);
            }
        }

        [Fact]
        public void CodePageTestIsRefusedUnderTsc()
        {
            using (var standIn = new StandIn("--mode", "tsc"))
            {
                // Exactly one message, NoTSCFunction, answered with OK. Any other message shown
                // makes the arrays differ.
                Assert.Equal(new[] { MyResources.NoTSCFunction }, Click(standIn, "YT102", "btnCodePageTest", "-Factory", DialogResult.OK));
            }
        }

        [Fact]
        public void CutPaperTenTimes()
        {
            using (var standIn = new StandIn())
            {
                Click(standIn, "TP806", "btnCutPaper10Times");
                // Counts exact frames, so nine or eleven cuts both fail.
                Assert.Equal(10, Count(standIn, "1d 56 42 01"));
            }
        }

        /// <summary>
        /// Both rows expect the barcode and feed bytes. Only the cut count differs: one for KP806
        /// and none for DL-886A.
        /// </summary>
        [Theory]
        [InlineData("esc", "KP806", 1)]
        [InlineData("esc", "DL-886A", 0)]
        public void UnlistedBarcodeModelsGetTheBarcodePageFeedAndACutOnlyWithACutter(string mode, string model, int cuts)
        {
            using (var standIn = new StandIn("--mode", mode))
            {
                Click(standIn, model, "btnBarcodeTest");
                Assert.True(standIn.Saw("1d 6b 49"), standIn.Log);
                Assert.True(standIn.Saw("1b 64 03"), standIn.Log);
                Assert.Equal(cuts, Count(standIn, "1d 56 42 00"));
            }
        }

        [Fact]
        public void UnlistedTwoProtocolModelGetsATscBarcodeLabelAndBlockPrintTheRaster()
        {
            using (var standIn = new StandIn("--mode", "tsc"))
            {
                Click(standIn, "DK888", "btnBarcodeTest");
                Assert.True(standIn.Saw("BARCODE 20,20,\"128\""), standIn.Log);
            }
            using (var standIn = new StandIn())
            {
                // The main window hides the block print button of unlisted models; do_Click still prints them.
                FormFunctionTest form = MainWindow.Open("-Factory", "MLP2", standIn.Link);
                // GetMethod returns null if do_Click is renamed or its (object, EventArgs)
                // signature changes. The test then fails with a NullReferenceException rather than
                // an assertion.
                typeof(FormFunctionTest).GetMethod("do_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form, new object[] { Ui.Get<Button>(form, "btnBlockPrint"), System.EventArgs.Empty });
                form.Close();
                Assert.True(standIn.Saw("1d 76 30 00 30 00 40 00"), standIn.Log);
            }
        }

        /// <summary>
        /// A closed drawer expects two pulses and an open one none, with the same message in both
        /// rows.
        /// </summary>
        [Theory]
        [InlineData("closed", "TP806", 2, "cashDrawerIsOpened")]
        [InlineData("open", "TP806", 0, "cashDrawerIsOpened")]
        public void CashDrawerIsPulsedOnlyWhenClosed(string drawer, string model, int pulses, string message)
        {
            using (var standIn = new StandIn("--drawer", drawer))
            {
                List<string> texts = Click(standIn, model, "btnMonyBoxTest", "-Factory", DialogResult.OK);
                // The message is looked up by resource property name, so renaming that property
                // breaks this at run time, not at compile time.
                Assert.Equal(new[] { (string)typeof(MyResources).GetProperty(message).GetValue(null) }, texts);
                // "1b 70 0" is a prefix, so frames beginning 1b 70 00 and 1b 70 01 are both
                // counted.
                Assert.Equal(pulses, Count(standIn, "1b 70 0"));
            }
        }

        [Fact]
        public void LpqCashDrawerIsPulsedWithNoExchange()
        {
            using (var standIn = new StandIn("--drawer", "closed"))
            {
                // The expected text is a fixed literal rather than a resource, and 1d 72 02 must
                // never appear in the log.
                Assert.Equal(new[] { "开钱箱指令已发送!" }, Click(standIn, "LPQ58", "btnMonyBoxTest", "-Factory", DialogResult.OK));
                Assert.Equal(2, Count(standIn, "1b 70 0"));
                Assert.DoesNotContain("1d 72 02", standIn.Log);
            }
        }

        [Theory]
        [InlineData("esc", 0, 0)]
        [InlineData("tsc", 1, 0)]
        [InlineData("star", 0, 2)]
        public void ProtocolIsDetectedFromThePrintersAnswer(string mode, int escOrTsc, int starOrEsc)
        {
            // IsESCProtocol gives 1 only under tsc. IsStarProtocol gives 2 under star and 0 under
            // esc, and is not asked under tsc.
            using (var standIn = new StandIn("--mode", mode))
            {
                // Made directly with com: true rather than through a form, so the test must close
                // the port itself.
                BasePrinter printer = standIn.Printer("TP806", com: true);
                Assert.Equal(escOrTsc, printer.IsESCProtocol());
                if (mode != "tsc") Assert.Equal(starOrEsc, printer.IsStarProtocol());
                printer.ClosePort();
            }
        }

        /// <summary>
        /// Flags follow the mode on the StandIn's arguments. Expected names are resource properties
        /// compared in order with duplicates kept, so the first row needs noPaper at both ends.
        /// </summary>
        [Theory]
        [InlineData("esc", "TP806", new[] { "--paper", "out", "--cover", "open" }, new[] { "noPaper", "printerIsOffline", "coverIsOpen", "noPaper" })]
        [InlineData("esc", "TP806", new[] { "--paper", "near-end" }, new[] { "hasPaper", "paperNearEnd" })]
        [InlineData("esc", "TP806", new[] { "--error", "auto" }, new[] { "hasPaper", "printerIsOffline", "printerError", "automaticallyRecoverableError" })]
        [InlineData("tsc", "DP-24", new[] { "--cover", "open" }, new[] { "coverIsOpen" })]
        [InlineData("tsc", "DP-24", new string[0], new[] { "IsNormal" })]
        public void PrinterStatusShowsTheStandInsFlags(string mode, string model, string[] flags, string[] expected)
        {
            using (var standIn = new StandIn(new[] { "--mode", mode }.Concat(flags).ToArray()))
            {
                string shown = null;
                FormFunctionTest form = MainWindow.Open("-Customer", model, standIn.Link, com: true);
                Ui.Run(() => MainWindow.Press(form, "btnPrinterStatus"), status => { shown = Ui.Get<TextBox>(status, "txtBoxPrinterStatus").Text; Ui.Click(status, "btnClose"); });
                form.Close();
                // The status box is split on CRLF with blank entries dropped, giving one line per
                // state.
                string[] lines = shown.Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(expected.Select(n => (string)typeof(MyResources).GetProperty(n).GetValue(null)), lines);
            }
        }

        /// <summary>
        /// TP806 opened without com must refuse with LPTPortCannotSupportThisFeature, while
        /// PPTII-A(LPT) must open the status dialog, whose handler just closes it. Only the first
        /// run collects messages, so exactly one is expected.
        /// </summary>
        [Fact]
        public void PrinterStatusRefusesAnLptPortOutsidePptii()
        {
            var texts = new List<string>();
            using (var standIn = new StandIn())
            {
                FormFunctionTest form = MainWindow.Open("-Customer", "TP806", standIn.Link);
                Ui.Run(() => MainWindow.Press(form, "btnPrinterStatus"), Ui.Answer(texts));
                form.Close();
                form = MainWindow.Open("-Customer", "PPTII-A(LPT)", standIn.Link);
                Ui.Run(() => MainWindow.Press(form, "btnPrinterStatus"), status => Ui.Click(status, "btnClose"));
                form.Close();
            }
            Assert.Equal(new[] { MyResources.LPTPortCannotSupportThisFeature }, texts);
        }

        /// <summary>
        /// The final message order follows the clicks: 0 and 4095 are refused, 4094 is accepted, an
        /// empty ADF is refused by name, and writing with checkADF cleared is refused as out of
        /// range.
        /// </summary>
        [Fact]
        public void AdDialogReadsWritesAndSetsBootLanguageAndCutBeep()
        {
            var texts = new List<string>();
            using (var standIn = new StandIn())
            {
                FormFunctionTest form = MainWindow.Open("-Factory", "TP806", standIn.Link);
                Ui.Run(() => MainWindow.Press(form, "btnSetingAD"), ad =>
                {
                    Ui.Click(ad, "btnRead");
                    Assert.Equal("2048", Ui.Get<TextBox>(ad, "txtAD").Text);
                    Assert.Equal("1000", Ui.Get<TextBox>(ad, "txtADF").Text);
                    foreach (string adf in new[] { "0", "4095", "4094" })
                    {
                        Ui.Get<TextBox>(ad, "txtADF").Text = adf;
                        Ui.Run(() => Ui.Click(ad, "btnWrite"), Ui.Answer(texts));
                    }
                    Ui.Get<TextBox>(ad, "txtADF").Text = "";
                    Ui.Run(() => Ui.Click(ad, "btnWrite"), Ui.Answer(texts));
                    Ui.Get<CheckBox>(ad, "checkADF").Checked = false;
                    Ui.Run(() => Ui.Click(ad, "btnWrite"), Ui.Answer(texts));
                    Ui.Run(() => Ui.Click(ad, "btnBootModeZH"), Ui.Answer(texts));
                    Ui.Run(() => Ui.Click(ad, "btnBootModeUS"), Ui.Answer(texts));
                    Ui.Get<RadioButton>(ad, "rdoOpenSounding").Checked = true;
                    // Setting "3." is asserted to leave "1" in the box before the valid "3" is
                    // entered.
                    Ui.Get<TextBox>(ad, "txtBeepingTime").Text = "3.";
                    Assert.Equal("1", Ui.Get<TextBox>(ad, "txtBeepingTime").Text);
                    Ui.Get<TextBox>(ad, "txtBeepingTime").Text = "3";
                    Ui.Run(() => Ui.Click(ad, "btnSetting"), Ui.Answer(texts));
                    Ui.Get<RadioButton>(ad, "rdoClsoeSounding").Checked = true;
                    Ui.Run(() => Ui.Click(ad, "btnSetting"), Ui.Answer(texts));
                    Ui.Click(ad, "btnClose");
                });
                form.Close();
                // By the DC2 ( A layout in PrinterQuery.Set, pL 03 means two data bytes after fn
                // 64, and fe 0f is 4094 low byte first. The count of 1 shows the refused writes
                // sent nothing.
                Assert.True(standIn.Saw("12 28 41 03 00 64 fe 0f"), standIn.Log);
                Assert.Equal(1, Count(standIn, "12 28 41 03 00 64"));
                // Both values under fn 62 and both writes under fn 61 must be seen. Length 05 00
                // carries four data bytes and 02 00 carries one.
                Assert.True(standIn.Saw("12 28 41 02 00 62 01") && standIn.Saw("12 28 41 02 00 62 00"), standIn.Log);
                Assert.True(standIn.Saw("12 28 41 05 00 61 64 01 03 01") && standIn.Saw("12 28 41 02 00 61 00"), standIn.Log);
            }
            Assert.Equal(new[] { MyResources.is_tInRange, MyResources.is_tInRange, MyResources.writeADValveSuccess, string.Format(MyResources.can_tBeNull, "ADF"), MyResources.is_tInRange,
                MyResources.chineseBootModeSuccess, MyResources.englishBootModeSuccess, MyResources.openCuttedSoundingSuccess, MyResources.closeCuttedSoundingSuccess }, texts);
        }

        /// <summary>
        /// The first open must read index 0. After writing, a second open must read back 1 for top
        /// space and 3 for barcode height, in the control order listed at the assertion.
        /// </summary>
        [Fact]
        public void PaperSavingReadsTheFiveValuesAndReopeningShowsWhatWasWritten()
        {
            using (var standIn = new StandIn())
            {
                FormFunctionTest form = MainWindow.Open("-Customer", "TP806", standIn.Link);
                Ui.Run(() => MainWindow.Press(form, "btnSellPrint"), saving =>
                {
                    Assert.Equal(0, Ui.Get<ComboBox>(saving, "cmbHeightOfBarcode").SelectedIndex);
                    Ui.Get<ComboBox>(saving, "cmbHeightOfBarcode").SelectedIndex = 3;
                    Ui.Get<ComboBox>(saving, "cmbMoreTopSpace").SelectedIndex = 1;
                    // A throwaway list, because the message text is not checked here.
                    Ui.Run(() => Ui.Click(saving, "btnSetting"), Ui.Answer(new List<string>()));
                    Ui.Click(saving, "btnQuit");
                });
                Ui.Run(() => MainWindow.Press(form, "btnSellPrint"), saving =>
                {
                    Assert.Equal(new[] { 1, 0, 0, 0, 3 }, new[] { "cmbMoreTopSpace", "cmbMoreBottonSpace", "cmbVerticalSpacingSaving", "cmbNewLineSaving", "cmbHeightOfBarcode" }
                        .Select(c => Ui.Get<ComboBox>(saving, c).SelectedIndex));
                    Ui.Click(saving, "btnQuit");
                });
                form.Close();
            }
        }

        [Fact]
        public void ClsLearnFlagReadsTheFlagAndWriteClearsIt()
        {
            var texts = new List<string>();
            using (var standIn = new StandIn("--mode", "tsc"))
            {
                // Opened as -RAD under tsc: the flag reads 1, the write shows sendCodeSuccess
                // once, and the next read gives 0.
                FormFunctionTest form = MainWindow.Open("-RAD", "KM-200", standIn.Link);
                Ui.Run(() => MainWindow.Press(form, "btnCLSLearnFlag"), flag =>
                {
                    Ui.Click(flag, "btnRead");
                    Assert.Equal("1", Ui.Get<TextBox>(flag, "txtFlagValue").Text);
                    Ui.Run(() => Ui.Click(flag, "btnWrite"), Ui.Answer(texts));
                    Ui.Click(flag, "btnRead");
                    Assert.Equal("0", Ui.Get<TextBox>(flag, "txtFlagValue").Text);
                    Ui.Click(flag, "btnClose");
                });
                form.Close();
            }
            Assert.Equal(new[] { MyResources.sendCodeSuccess }, texts);
        }

        [Theory]
        [InlineData(DialogResult.Yes, 1)]
        [InlineData(DialogResult.No, 0)]
        public void FactoryRestoreIsSentOnlyWhenConfirmed(DialogResult answer, int sent)
        {
            using (var standIn = new StandIn())
            {
                // Yes is followed by an OK for the result, while No stands alone. The message
                // count is therefore sent + 1, and the "<- 12 52" entry must appear only when
                // confirmed.
                List<string> texts = Click(standIn, "TP806", "btnFactorySetting", "-Customer", sent == 1 ? new[] { answer, DialogResult.OK } : new[] { answer });
                Assert.Equal(sent, Count(standIn, "<- 12 52"));
                Assert.Equal(sent + 1, texts.Count);
            }
        }

        [Theory]
        [InlineData("esc", "TP806", "1d 75 55 aa")]
        [InlineData("tsc", "DK888", "ZZZDFUMODE")]
        public void FwUpdateSwitchesDfuModeThenCallsTheWindowsShell(string mode, string model, string sent)
        {
            // The click must throw DllNotFoundException while the switch bytes are already in the
            // log, so the mode switch goes out before the call that throws.
            using (var standIn = new StandIn("--mode", mode))
            {
                FormFunctionTest form = MainWindow.Open("-Factory", model, standIn.Link);
                Assert.Throws<System.DllNotFoundException>(() => Ui.Click(form, "btnFWUpdate"));
                form.Close();
                Assert.True(standIn.Saw(sent), standIn.Log);
            }
        }
    }
}
