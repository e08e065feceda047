using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using BRITETO.PrinterSetting;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>Hardware info, ID/SN, Ethernet and maintenance counter dialogs against the stand-in.</summary>
    public class InfoTests
    {
        /// <summary>
        /// Sent before a Star printer's dialog opens; StarAfter follows once the dialog has closed.
        /// </summary>
        private static readonly byte[] StarBefore = { 0x1b, 0x1b, 0x80, 0 };
        private static readonly byte[] StarAfter = { 0x1b, 0x1b, 0x80, 1 };

        private static string Shown(Form form, params string[] boxes)
        {
            // The named boxes' texts in order, joined by spaces, so one string compares every
            // field at once.
            return string.Join(" ", boxes.Select(b => Ui.Get<TextBox>(form, b).Text));
        }

        // As do_Click: the Star frames (when star) around ShowDialog.
        private static void Open(BasePrinter printer, bool star, Func<Form> create, Action<Form> body)
        {
            Ui.Run(() =>
            {
                // Length 4 sends the whole frame.
                if (star) printer.WriteData(StarBefore, 4);
                create().ShowDialog();
                if (star) printer.WriteData(StarAfter, 4);
            }, f => { body(f); f.Close(); });
        }

        private static void Write(Form form, List<string> messages, params string[] typed)
        {
            // typed alternates box name and text, so it needs an even count of items.
            for (int i = 0; i < typed.Length; i += 2) Ui.Get<TextBox>(form, typed[i]).Text = typed[i + 1];
            // Ui.Answer records the result message Write shows.
            Ui.Run(() => Ui.Click(form, "btnWrite"), Ui.Answer(messages));
        }

        [Fact]
        public void HardwareShowsTheStandInsInfoOnOpenAndOnRefresh()
        {
            using (var stand = new StandIn("--model", "TP806"))
            {
                BasePrinter printer = stand.Printer("TP806");
                string[] boxes = { "txtFirmware", "txtMaker", "txtModel", "txtSerial" };
                string shown = null, refreshed = null;
                Open(printer, false, () => { var h = new FormSettingHardware(printer); h.SetPrinter(printer); return h; }, f =>
                {
                    shown = Shown(f, boxes);
                    // Clearing the log here makes the Saw check below see only the queries sent by
                    // Refresh.
                    stand.Clear();
                    Ui.Click(f, "btnRefresh");
                    refreshed = Shown(f, boxes);
                });
                Assert.Equal("V1.00 BRITETO TP806 SN000001", shown);
                Assert.Equal(shown, refreshed);
                // Refresh sent both queries again.
                Assert.True(stand.Saw("1d 49 41") && stand.Saw("1d 49 44"));
                Assert.False(printer.IsPortOpen);
            }
        }

        [Fact]
        public void HardwareWithoutReplyShowsTheReceiveError()
        {
            using (var stand = new StandIn("--mode", "tsc"))
            {
                var messages = new List<string>();
                Ui.Run(() => new FormSettingHardware(stand.Printer("TP806")).ShowDialog(), Ui.Answer(messages), Ui.Close);
                Assert.Equal(new[] { MyResources.ReciveDataError }, messages);
            }
        }

        [Fact]
        public void IdSnReadsBeforeShowingAndWritesAtFactoryLevelBetweenStarFrames()
        {
            using (var stand = new StandIn("--mode", "star"))
            {
                BasePrinter printer = stand.Printer("SM-L200");
                var messages = new List<string>();
                string shown = null;
                // create reads ID and SN before returning, so the dialog opens filled; it is
                // called again at the end to read back what was written.
                Func<FormSetingIDSN> create = () =>
                {
                    var sn = new FormSetingIDSN();
                    sn.SetPrinter(printer);
                    sn.IsFactory = true;
                    sn.DoAction(FormSetingIDSN.Action.Read);
                    return sn;
                };
                Open(printer, true, create, f =>
                {
                    shown = Shown(f, "txtID", "txtSN");
                    // The write runs at factory level while the dialog is open, between the two
                    // frames.
                    Write(f, messages, "txtID", "ID0042", "txtSN", "SN4242");
                });
                Assert.Equal("ID0001 SN000001", shown);
                Assert.Equal(new[] { MyResources.sendCodeSuccess }, messages);
                // Both Star frames reached the printer.
                Assert.True(stand.Saw("1b 1b 80 00") && stand.Saw("1b 1b 80 01"));
                // A fresh read shows the new values, so the printer stored them.
                Assert.Equal("ID0042 SN4242", Shown(create(), "txtID", "txtSN"));
            }
        }

        [Fact]
        public void IdSnWriteNeedsFactoryLevelAndRefusesAnEmptySerialNumber()
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                bool enabled = true;
                // Without IsFactory the Write button stays disabled.
                Open(printer, false, () => { var u = new FormSetingIDSN(); u.SetPrinter(printer); return u; },
                    f => enabled = Ui.Get<Button>(f, "btnWrite").Enabled);
                Assert.False(enabled);

                var messages = new List<string>();
                var factory = new FormSetingIDSN();
                factory.SetPrinter(printer);
                factory.IsFactory = true;
                // A single space counts as empty, so the write is refused with the Serial number
                // message.
                Ui.Get<TextBox>(factory, "txtSN").Text = " ";
                // DoAction is called without showing the dialog; Ui.Answer takes the refusal.
                Ui.Run(() => factory.DoAction(FormSetingIDSN.Action.Write), Ui.Answer(messages));
                Assert.Equal(new[] { string.Format(MyResources.can_tBeNull, "Serial number") }, messages);
                Assert.DoesNotContain("DC2 set", stand.Log);
            }
        }

        /// <summary>
        /// Returns a factory so each Open builds a fresh dialog with the RAD flag given.
        /// </summary>
        private static Func<Form> Ethernet(BasePrinter printer, bool rad)
        {
            return () => { var e = new FormSettingEthernet(); e.SetPrinter(printer); e.IsRAD = rad; return e; };
        }

        [Fact]
        public void EthernetReadsAndWritesTheStoredAddressesAndTheMacOnlyForRad()
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                string[] boxes = { "txtIP", "txtMask", "txtGateway", "txtMAC" };
                var messages = new List<string>();
                string shown = null, after = null;
                Open(printer, false, Ethernet(printer, true), f =>
                {
                    // ReadOnly False: under RAD the MAC box can be edited, so the new MAC is
                    // written too.
                    shown = Shown(f, boxes) + " " + Ui.Get<TextBox>(f, "txtMAC").ReadOnly;
                    Write(f, messages, "txtIP", "10.0.0.7", "txtMask", "255.255.0.0", "txtGateway", "10.0.0.1", "txtMAC", "00-47-50-AA-BB-CC");
                });
                // The non-RAD dialog shows all four stored values, including the MAC written
                // above, but with the MAC box read-only.
                Open(printer, false, Ethernet(printer, false), f =>
                {
                    after = Shown(f, boxes) + " " + Ui.Get<TextBox>(f, "txtMAC").ReadOnly;
                });
                Assert.Equal("192.168.1.100 255.255.255.0 192.168.1.1 00-47-50-00-00-01 False", shown);
                Assert.Equal(new[] { MyResources.SavingSettingOK }, messages);
                Assert.Equal("10.0.0.7 255.255.0.0 10.0.0.1 00-47-50-AA-BB-CC True", after);
            }
        }

        /// <summary>
        /// Each row breaks one box: 256 is out of the 0-255 range, the mask has only three parts,
        /// the MAC only five groups; label is the field the message names.
        /// </summary>
        [Theory]
        [InlineData("txtIP", "192.168.1.256", "IP address")]
        [InlineData("txtMask", "255.255.0", "Subnet mask")]
        [InlineData("txtMAC", "00-47-50-AA-BB", "MAC address")]
        public void EthernetRefusesABadAddressAndSendsNothing(string box, string text, string label)
        {
            using (var stand = new StandIn())
            {
                BasePrinter printer = stand.Printer("TP806");
                var messages = new List<string>();
                Open(printer, false, Ethernet(printer, true), f => Write(f, messages, box, text));
                string expected = box == "txtMAC" ? MyResources.invalidMACAddress : MyResources.invalidIPAddress;
                Assert.Equal(new[] { string.Format(expected, label) }, messages);
                Assert.DoesNotContain("DC2 set", stand.Log);
            }
        }

        [Fact]
        public void CounterShowsTheStandInsCountsAndResetsTheChosenOneBetweenStarFrames()
        {
            using (var stand = new StandIn("--mode", "star"))
            {
                BasePrinter printer = stand.Printer("SM-L200");
                // Three line feeds and one cut give the counts 3 and 1 that the dialog shows.
                printer.FeedLine(3);
                printer.CutPaper();
                string shown = null, reset = null;
                Open(printer, true, () => { var c = new FormMaintenanceCounter(); c.SetPrinter(printer); return c; }, f =>
                {
                    shown = Shown(f, "txtLines", "txtCuts");
                    // Only the cut count is reset; lines stay at 3.
                    Ui.Click(f, "btnResetCuts");
                    reset = Shown(f, "txtLines", "txtCuts");
                });
                Assert.Equal("3 1", shown);
                Assert.Equal("3 0", reset);
                Assert.True(stand.Saw("1d 67 30 00 32 00"));
                Assert.True(stand.Saw("1b 1b 80 00") && stand.Saw("1b 1b 80 01"));
            }
        }
    }
}
