/*
 * Opens each settings dialog on a BasePrinter from a StandIn, checks that its controls show what
 * it read from the printer, changes them, presses btnSet, and then checks both the messages raised
 * and the commands in StandIn's Log. Open runs a handler on the shown dialog and then closes it.
 * Set clicks btnSet inside its own Ui.Run and returns the message texts. Choice builds one of the
 * three FormDC2Choice dialogs. Several tests then open a fresh dialog on the same printer to check
 * that the written value is the one read back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>Code page, paper width, label style, black mark and USB dialogs, and the DT-230 button (Form5).</summary>
    public class SettingTests
    {
        /// <summary>Shows the dialog; the handler sees it after it read the printer, then it is closed.</summary>
        private static void Open(Form dialog, Action<Form> handler)
        {
            // Closing inside the handler is what makes ShowDialog return, so the handler's work
            // and asserts must finish before that.
            Ui.Run(() => dialog.ShowDialog(), f => { handler(f); f.Close(); });
        }

        /// <summary>
        /// A btnSet click can raise a message box, so it always runs in a nested Ui.Run; the list
        /// stays empty if nothing was shown.
        /// </summary>
        private static List<string> Set(Form f)
        {
            var texts = new List<string>();
            Ui.Run(() => Ui.Click(f, "btnSet"), Ui.Answer(texts));
            return texts;
        }

        private static FormDC2Choice Choice(string job, BasePrinter printer)
        {
            // Any job other than width or label gives the USB dialog; the cast on the last branch
            // gives the conditional the common type FormDC2Choice.
            FormDC2Choice form = job == "width" ? new FormSetPaperWidth() : job == "label" ? new FormLabelStyleSetting() : (FormDC2Choice)new FormUSBSetting();
            form.SetPrinter(printer);
            return form;
        }

        /// <summary>
        /// Each row gives the job, the value shown at first, the index picked, the command text
        /// expected, and the value a fresh dialog should show afterwards.
        /// </summary>
        [Theory]
        [InlineData("width", "80 mm", 0, "DC2 set paper width = 3a", "58 mm")]
        [InlineData("label", "Receipt paper", 2, "DC2 set label style = 02", "Black-mark paper")]
        [InlineData("usb", "Printer class", 1, "DC2 set USB mode = 01", "Virtual COM port")]
        public void Choice_ShowsThePrintersValue_WritesTheChosenOne_AndShowsItOnReopen(string job, string shown, int pick, string sent, string reopened)
        {
            using (var stand = new StandIn("--model", "TP806"))
            {
                BasePrinter printer = stand.Printer("TP806");
                Open(Choice(job, printer), f =>
                {
                    Assert.Equal(shown, Ui.Get<ComboBox>(f, "cmbValue").Text);
                    Ui.Get<ComboBox>(f, "cmbValue").SelectedIndex = pick;
                    Assert.Equal(new[] { MyResources.sendCodeSuccess }, Set(f));
                });
                Assert.True(stand.Saw(sent));
                Assert.False(printer.IsPortOpen);
                // A new dialog reads the printer again, so seeing reopened shows the value was
                // stored by the printer rather than kept in the old form.
                Open(Choice(job, printer), f => Assert.Equal(reopened, Ui.Get<ComboBox>(f, "cmbValue").Text));
            }
        }

        [Fact]
        public void Choice_WithoutReply_SaysSo_AndRefusesToSetNothing()
        {
            using (var stand = new StandIn("--mode", "tsc"))
            {
                var messages = new List<string>();
                // The three-argument Run answers the error raised while the dialog loads before
                // the form handler runs; Set's texts are appended after it, which fixes the
                // expected order.
                Ui.Run(() => Choice("usb", stand.Printer("TP806")).ShowDialog(), Ui.Answer(messages), f => { messages.AddRange(Set(f)); f.Close(); });
                Assert.Equal(new[] { MyResources.ReciveDataError, MyResources.chooseValueFirst }, messages);
                // The absence of these bytes shows that the refused Set wrote nothing.
                Assert.DoesNotContain("12 28 41", stand.Log);
            }
        }

        [Theory]
        [InlineData("esc", 0, "0 PC437", "16 WPC1252", "ESC t code page 16", "256")]
        [InlineData("tsc", 1, "437", "936", "CODEPAGE 936 stored", "999")]
        public void CodeTable_ShowsAndSetsThePage_ByProtocol_AndRefusesOneOutOfRange(string mode, int protocol, string shown, string chosen, string sent, string bad)
        {
            using (var stand = new StandIn("--mode", mode))
            {
                BasePrinter printer = stand.Printer("HT300");
                // Each call builds a new dialog and sets WhichProtocol after SetPrinter, so the
                // final Open reads the stored page afresh.
                Func<Form> create = () => { var c = new FormCodeTableSetting(); c.SetPrinter(printer); c.WhichProtocol = protocol; return c; };
                List<string> refused = null;
                Open(create(), f =>
                {
                    Assert.Equal(shown, Ui.Get<ComboBox>(f, "cmbCodePage").Text);
                    // Setting Text types the page in, rather than picking it from the list.
                    Ui.Get<ComboBox>(f, "cmbCodePage").Text = chosen;
                    Assert.Equal(new[] { MyResources.sendCodeSuccess }, Set(f));
                    Assert.True(stand.Saw(sent));
                    // Clearing the log here means the checks below see only what the refused Set
                    // sent.
                    stand.Clear();
                    Ui.Get<ComboBox>(f, "cmbCodePage").Text = bad;
                    refused = Set(f);
                });
                Assert.Equal(new[] { protocol == 0 ? MyResources.escCodePageOutOfRange : MyResources.tscCodePageNotListed }, refused);
                Assert.DoesNotContain(protocol == 0 ? "ESC t" : "CODEPAGE", stand.Log);
                // The reopened dialog must show chosen, so the refused page was never stored.
                Open(create(), f => Assert.Equal(chosen, Ui.Get<ComboBox>(f, "cmbCodePage").Text));
            }
        }

        /// <summary>
        /// Returns a factory rather than a form, so each Open gets its own new dialog with
        /// IsFactory already set.
        /// </summary>
        private static Func<Form> BlackMark(BasePrinter printer, bool factory)
        {
            return () => { var b = new FormBlackMarkSetting(); b.SetPrinter(printer); b.IsFactory = factory; return b; };
        }

        private static string Shown(Form f)
        {
            // Example: a printer with nothing set and an editable cut box gives False 0 0 False.
            return Ui.Get<CheckBox>(f, "chkBlackMark").Checked + " " + Ui.Get<TextBox>(f, "txtPrintStart").Text + " " + Ui.Get<TextBox>(f, "txtCut").Text + " " + Ui.Get<TextBox>(f, "txtCut").ReadOnly;
        }

        [Fact]
        public void BlackMark_FactoryWritesModeAndOffsets_OthersOnlyTheMode()
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                Open(BlackMark(printer, true)(), f =>
                {
                    Assert.Equal("False 0 0 False", Shown(f));
                    Ui.Get<CheckBox>(f, "chkBlackMark").Checked = true;
                    Ui.Get<TextBox>(f, "txtPrintStart").Text = "-25";
                    Ui.Get<TextBox>(f, "txtCut").Text = "40";
                    Set(f);
                });
                Assert.True(stand.Saw("DC2 set black mark mode = 01"));
                // -25 is logged as backward 25 and 40 as forward 40, so the sign of the offset
                // picks the direction.
                Assert.True(stand.Saw("print start backward 25") && stand.Saw("cut position forward 40"));
                stand.Clear();
                Open(BlackMark(printer, false)(), f =>
                {
                    // Without IsFactory the offsets still read back, but txtCut becomes read-only.
                    Assert.Equal("True -25 40 True", Shown(f));
                    Ui.Get<CheckBox>(f, "chkBlackMark").Checked = false;
                    Set(f);
                });
                Assert.True(stand.Saw("DC2 set black mark mode = 00"));
                // A non-factory Set writes only the mode, so no offset command appears.
                Assert.DoesNotContain("GS ( F", stand.Log);
            }
        }

        [Fact]
        public void BlackMark_RefusesAnOffsetOutOfRange_AndSendsNothing()
        {
            using (var stand = new StandIn())
            {
                List<string> messages = null;
                Open(BlackMark(stand.Printer("TP806"), true)(), f =>
                {
                    // 1701 is one past the 1700 limit that the expected message names.
                    Ui.Get<TextBox>(f, "txtCut").Text = "1701";
                    messages = Set(f);
                });
                Assert.Equal(new[] { string.Format(MyResources.blackMarkOffsetOutOfRange, 1700) }, messages);
                Assert.DoesNotContain("12 28 41", stand.Log);
                Assert.DoesNotContain("GS ( F", stand.Log);
            }
        }

        [Fact]
        public void Form5_IsTheAdDialogForDt230_WithThePrinterHandedIn()
        {
            using (var stand = new StandIn("--model", "DT-230"))
            {
                var messages = new List<string>();
                Open(new Form5(stand.Printer("DT-230")), f =>
                {
                    Ui.Click(f, "btnRead");
                    // Clicking btnRead fills both boxes with the values StandIn returns for
                    // DT-230.
                    Assert.Equal("2048 1000", Ui.Get<TextBox>(f, "txtAD").Text + " " + Ui.Get<TextBox>(f, "txtADF").Text);
                    // This button raises a message, so it is clicked inside a nested Ui.Run that
                    // collects the text.
                    Ui.Run(() => Ui.Click(f, "btnBootModeZH"), Ui.Answer(messages));
                });
                Assert.Equal(new[] { MyResources.chineseBootModeSuccess }, messages);
                Assert.True(stand.Saw("DC2 set boot language = 01"));
            }
        }
    }
}
