using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using BRITETO.PrinterSetting;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>The parameter dialogs (FormSetting and its model families) and the DIP switch dialogs.</summary>
    public class ParameterTests
    {
        /// <summary>Shows the dialog; the handler sees it after it read the printer, then it is closed.</summary>
        private static void Open(Form dialog, Action<Form> handler)
        {
            // Closing the dialog ends ShowDialog, so Ui.Run returns.
            Ui.Run(() => dialog.ShowDialog(), f => { handler(f); f.Close(); });
        }

        private static FormSetting With(FormSetting form, BasePrinter printer)
        {
            // The printer must be set before ShowDialog, because the dialog reads it on opening.
            form.SetPrinter(printer);
            return form;
        }

        private static string Text(Form f, string combo)
        {
            ComboBox c = Ui.Get<ComboBox>(f, combo);
            return c.Visible ? c.Text : "hidden";
        }

        private static List<string> Set(Form f)
        {
            var texts = new List<string>();
            // Ui.Answer collects the message boxes Set shows, returned in order.
            Ui.Run(() => Ui.Click(f, "btnSet"), Ui.Answer(texts));
            return texts;
        }

        [Fact]
        public void Setting_WritesChangedValues_AndShowsThemOnReopen()
        {
            using (var stand = new StandIn("--model", "TP806"))
            {
                BasePrinter printer = stand.Printer("TP806");
                // WhichProtocol 0 is ESC/POS.
                Open(With(new FormSetting { WhichProtocol = 0 }, printer), f =>
                {
                    // TP806 opens at density 4 and speed 5, with the emulation box hidden on this
                    // one-protocol model.
                    Assert.Equal(new[] { "4", "5", "hidden" }, new[] { Text(f, "cmbDensity"), Text(f, "cmbSpeed"), Text(f, "cmbEmulation") });
                    // Index 7 is written as the value 7, as the log check below shows.
                    Ui.Get<ComboBox>(f, "cmbDensity").SelectedIndex = 7;
                    Assert.Equal(new[] { MyResources.SavingSettingOK }, Set(f));
                });
                // The write goes with user setup OUT and IN entries in the log.
                Assert.True(stand.Saw("user setup OUT"));
                Assert.Contains("user setup IN", stand.Log);
                // A newline is appended so the expected line also matches when it is the last one
                // in the log.
                Assert.Contains("GS ( E set 0x05=7\n", stand.Log + "\n");
                // Clearing the log lets the check below show that an unchanged Set sends nothing.
                stand.Clear();
                Open(With(new FormSetting { WhichProtocol = 0 }, printer), f =>
                {
                    Assert.Equal("7", Text(f, "cmbDensity"));
                    Assert.Equal(new[] { MyResources.NoSettingChanged }, Set(f));
                });
                Assert.DoesNotContain("user setup", stand.Log);
            }
        }

        [Fact]
        public void Setting_TwoProtocolPrinter_HandsBackTheChangedEmulation()
        {
            using (var stand = new StandIn("--model", "HT300"))
            {
                BasePrinter printer = stand.Printer("HT300");
                var dialog = With(new FormSetting { WhichProtocol = printer.IsESCProtocol() }, printer);
                Open(dialog, f =>
                {
                    Assert.Equal("ESC", Text(f, "cmbEmulation"));
                    // Index 1 is TSC.
                    Ui.Get<ComboBox>(f, "cmbEmulation").SelectedIndex = 1;
                    Set(f);
                });
                // The dialog hands the new protocol back through WhichProtocol for its caller.
                Assert.Equal(printer.TSC_Protocol, dialog.WhichProtocol);
                Assert.True(stand.Saw("0x70=1 mode tsc"));
                // Reopening reads TSC back from the printer.
                Open(With(new FormSetting { WhichProtocol = printer.IsESCProtocol() }, printer), f => Assert.Equal("TSC", Text(f, "cmbEmulation")));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Family_HidesTheEmulationFromCustomers(bool customer)
        {
            using (var stand = new StandIn("--mode", "star", "--model", "SM-L200"))
            {
                BasePrinter printer = stand.Printer("SM-L200");
                Func<FormSetting> make = () => With(new FormSetting_SM_L300(printer.IsStarProtocol()) { IsCustomer = customer }, printer);
                Open(make(), f =>
                {
                    // Customers get the emulation box hidden; everyone else sees ESC.
                    Assert.Equal(customer ? "hidden" : "ESC", Text(f, "cmbEmulation"));
                    // Speed index 8 is stored as 9, so this list starts at 1, unlike density at
                    // index 7 storing 7.
                    Ui.Get<ComboBox>(f, "cmbSpeed").SelectedIndex = 8;
                    Set(f);
                });
                Assert.True(stand.Saw("GS ( E set 0x06=9"));
                Open(make(), f => Assert.Equal("9", Text(f, "cmbSpeed")));
            }
        }

        [Fact]
        public void Dip_WritesOneByte_AndShowsItOnReopen()
        {
            using (var stand = new StandIn("--model", "MAX 58"))
            {
                BasePrinter printer = stand.Printer("MAX 58");
                var dip = new FormDIPSettingPPTII_A();
                dip.SetPrinter(printer);
                Open(dip, f =>
                {
                    // Switches 1, 3 and 8 on, the rest off.
                    foreach (int i in new[] { 1, 3, 8 }) Ui.Get<CheckBox>(f, "chkDip" + i).Checked = true;
                    Assert.Equal(new[] { MyResources.SavingSettingOK }, Set(f));
                });
                // Read as hex, 85 is 1000 0101: switches 1, 3 and 8 as bits 0, 2 and 7.
                Assert.True(stand.Saw("DC2 set DIP switches = 85"));
                // A plain FormSetingDIP reads back the byte the PPTII_A dialog wrote.
                var again = new FormSetingDIP();
                again.SetPrinter(printer);
                Open(again, f =>
                {
                    for (int i = 1; i <= 8; i++) Assert.Equal(i == 1 || i == 3 || i == 8, Ui.Get<CheckBox>(f, "chkDip" + i).Checked);
                });
            }
        }

        [Fact]
        public void Dip_PrinterThatDoesNotAnswer_IsReported()
        {
            using (var stand = new StandIn("--mode", "tsc"))
            {
                var dip = new FormSetingDIP();
                dip.SetPrinter(stand.Printer("MAX 58"));
                var texts = new List<string>();
                // Ui.Answer takes the receive error shown on opening, then the dialog is closed.
                Ui.Run(() => dip.ShowDialog(), Ui.Answer(texts), f => f.Close());
                Assert.Equal(new[] { MyResources.ReciveDataError }, texts);
            }
        }

        /// <summary>Opens the main window on the model, presses the button and returns the dialog shown.</summary>
        private static string Press(StandIn stand, string model, string button)
        {
            FormFunctionTest main = MainWindow.Open("-Customer", model, stand.Link);
            // shown[0] is the first window the button opened.
            List<Form> shown = Ui.Run(() => MainWindow.Press(main, button), f => f.Close());
            main.Close();
            return model + " " + shown[0].GetType().Name;
        }

        /// <summary>do_Click picks the dialog by the list text (POS58A has no parameter button to press).</summary>
        [Theory]
        [InlineData("btnParameterSetting", "SMP-M250|SM-L200|MPTEII", "FormSetting_SM_L300")]
        [InlineData("btnParameterSetting", "SMP-M240|MPT-II|M-1", "FormSetting_M240")]
        [InlineData("btnParameterSetting", "MLP2|M-5|MLP58A", "FormSetting_MLP2")]
        [InlineData("btnParameterSetting", "MPT8|M-8", "FormSetting_MPT8")]
        [InlineData("btnParameterSetting", "MAX 58|PPTII-A(ETH)|MPRINT G58", "FormDIPSettingPPTII_A")]
        [InlineData("btnParameterSetting", "TP806|HT300|SM-L300", "FormSetting")]
        [InlineData("btnDIPSetting", "TP806", "FormSetingDIP")]
        public void Button_OpensTheDialogOfTheModel(string button, string models, string dialog)
        {
            // One StandIn serves every model of a row; each Press opens and closes its own main
            // window.
            using (var stand = new StandIn())
            {
                foreach (string model in models.Split('|'))
                {
                    Assert.Equal(model + " " + dialog, Press(stand, model, button));
                }
            }
        }

        [Fact]
        public void StarModel_GetsTheFramesAroundTheDialog()
        {
            using (var stand = new StandIn("--mode", "star", "--model", "SM-L200"))
            {
                Assert.Equal("SM-L200 FormSetting_SM_L300", Press(stand, "SM-L200", "btnParameterSetting"));
                // The closing frame reached the printer.
                Assert.True(stand.Saw("1b 1b 80 01"));
                string log = stand.Log;
                // The opening frame, the first parameter read and the closing frame must appear in
                // that order; before must also be above 0, since earlier lines come first in the
                // log.
                int before = log.IndexOf("<- 1b 1b 80 00 "), read = log.IndexOf("GS ( E read 0x05"), after = log.IndexOf("<- 1b 1b 80 01 ");
                Assert.True(0 < before && before < read && read < after, log);
            }
        }
    }
}
