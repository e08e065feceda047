/*
 * Starts the program through its entry point and through the MainWindow helpers, then checks the
 * title, the printer list, the button layout per program type, the About window, Quit and the
 * messages shown when printing fails. Some state outlives one window: the printer list is kept
 * from one main window to the next, and the static isBRITETOPrinterTest field keeps its value
 * across tests, so the start test sets it back. StandIn objects supply the port links the printer
 * list points at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRITETO.ControlsInfo.Res;
using BRITETO.Printer.FunctionTest;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>Start, printer list, About, Quit and the error paths of the main window.</summary>
    public class MainWindowTests
    {
        /// <summary>
        /// The last row passes no argument at all; -Technical with -IOTest is the only row that
        /// clears isBRITETOPrinterTest.
        /// </summary>
        [Theory]
        [InlineData("-Customer")]
        [InlineData("-Technical")]
        [InlineData("-Factory")]
        [InlineData("-RAD")]
        [InlineData("-Technical", "-IOTest")]
        [InlineData()]
        public void StartsWithEachProgramType(params string[] args)
        {
            MethodInfo main = typeof(FormFunctionTest).Assembly.EntryPoint;
            string title = null;
            // Invoke runs the entry point, which shows the main window and returns once the
            // handler closes it.
            Ui.Run(() => main.Invoke(null, new object[] { args }), form => { title = form.Text; form.Close(); });
            Assert.StartsWith("Printer function test V", title);
            // The title ends with the assembly version.
            Assert.EndsWith(typeof(FormFunctionTest).Assembly.GetName().Version.ToString(), title);
            object isPrinterTest = main.DeclaringType.GetField("isBRITETOPrinterTest").GetValue(null);
            Assert.Equal(!args.Contains("-IOTest"), isPrinterTest);
            // The field is static and outlives this test, so it goes back to true for the tests
            // that follow.
            main.DeclaringType.GetField("isBRITETOPrinterTest").SetValue(null, true);
        }

        [Fact]
        public void PrinterListIsKeptAndPlacesTheButtonsPerModelAndProgramType()
        {
            using (var com = new StandIn())
            using (var lpt = new StandIn())
            {
                FormFunctionTest form = MainWindow.Open("-Factory");
                var list = Ui.Get<ucPrinterListWithConfigure>(form, "ucPrinterListWithConfigure1");
                // The tabs stay disabled until a printer is chosen.
                Assert.False(Ui.Get<TabControl>(form, "tabControl1").Enabled);
                Add(list, "TP806", false, com.Link);
                Add(list, "PPTII-A(LPT)", true, lpt.Link);
                // Remove drops the selected entry, the LPT printer just added.
                Ui.Click(list, "btnRemove");
                form.Close();

                MainWindow.SetProgramType("-Customer");
                // A new window built here must still list the COM printer added in the first
                // window.
                form = new FormFunctionTest(new[] { "-Customer" });
                form.Show();
                list = Ui.Get<ucPrinterListWithConfigure>(form, "ucPrinterListWithConfigure1");
                // Only the COM entry remains, so the removal was kept as well.
                Assert.Equal(new[] { "TP806 | " + com.Link }, list.lstPrinter.Items.Cast<object>().Select(list.lstPrinter.GetItemText));
                Assert.True(Ui.Get<TabControl>(form, "tabControl1").Enabled);
                Assert.Equal("COM", list.GetCurrentPortSettings().PortType);
                Button first = Ui.Get<Button>(form, "btnPrintConfigInfo"), second = Ui.Get<Button>(form, "btnCharacterTest");
                // Left and Top of the first two Test buttons in the Customer layout for TP806.
                Assert.Equal(new[] { 27, 10, 240, 10 }, new[] { first.Left, first.Top, second.Left, second.Top });
                Ui.Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
                // btnSetingAD on the second tab is hidden for Customer but shown in the Technical
                // window below.
                Assert.False(Ui.Get<Button>(form, "btnSetingAD").Visible);
                form.Close();

                form = MainWindow.Open("-Technical", "TP806", com.Link);
                Ui.Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
                Assert.True(Ui.Get<Button>(form, "btnSetingAD").Visible);
                form.Close();
            }
        }

        private static void Add(ucPrinterListWithConfigure list, string model, bool lpt, string port)
        {
            // Clicking Add opens the add-printer dialog, which the handler fills: the radio picks
            // COM or LPT, then model and port, then OK.
            Ui.Run(() => Ui.Click(list, "btnAdd"), dialog =>
            {
                Ui.Get<RadioButton>(dialog, lpt ? "rdoLPT" : "rdoCOM").Checked = true;
                Ui.Get<ComboBox>(dialog, "cmbModel").Text = model;
                Ui.Get<ComboBox>(dialog, "cmbPort").Text = port;
                Ui.Click(dialog, "btnOK");
            });
            // The new entry is selected and shown as "model | port".
            Assert.Equal(model + " | " + port, list.lstPrinter.Text);
        }

        [Fact]
        public void AboutShowsTheVersionAndQuitCloses()
        {
            FormFunctionTest form = MainWindow.Open("-Customer");
            Ui.Get<ToolStripMenuItem>(form, "aboutToolStripMenuItem").PerformClick();
            Form about = Application.OpenForms.OfType<FormPrinterTestAbout>().Single();
            Assert.Contains("V1.1.1.6", Ui.Get<Label>(about, "lblVersion").Text);
            about.Close();
            // Quit disposes the main window rather than just hiding it.
            Ui.Click(form, "btnQuit");
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ErrorPathsShowTheirMessageAndTheProgramGoesOn()
        {
            var texts = new List<string>();
            FormFunctionTest form = MainWindow.Open("-Factory");
            // do_Click is private, so reflection calls it with no printer chosen, and the first
            // message is choicePrinter.
            MethodInfo click = typeof(FormFunctionTest).GetMethod("do_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            Ui.Run(() => click.Invoke(form, new object[] { Ui.Get<Button>(form, "btnPrintConfigInfo"), EventArgs.Empty }), Ui.Answer(texts));
            form.Close();

            // A COM entry whose path does not exist gives choiceCom.
            form = MainWindow.Open("-Factory", "TP806", "/tmp/no-such-printer", com: true);
            Ui.Run(() => MainWindow.Press(form, "btnPrintConfigInfo"), Ui.Answer(texts));
            form.Close();

            // /dev/full opens, but every write to it fails.
            form = MainWindow.Open("-Factory", "TP806", "/dev/full");
            Ui.Run(() => MainWindow.Press(form, "btnPrintConfigInfo"), Ui.Answer(texts));
            Ui.Run(() => MainWindow.Press(form, "btnCharacterTest"), Ui.Answer(texts));
            form.Close();
            Assert.Equal(new[] { MyResources.choicePrinter, MyResources.choiceCom }, texts.Take(2));
            // Each of the two /dev/full presses shows an error that names the port.
            Assert.Equal(2, texts.Skip(2).Count(t => t.Contains("/dev/full")));
        }
    }
}
