/*
 * Runs the program's entry point and works its language menu, then checks the help window's text
 * per culture. Each language click restarts the main window in another culture, so the test gives
 * Ui.Run one handler per window in order; each handler records the thread's UI culture, the title,
 * a button text and a resource string, then clicks the next language. Both tests change the test
 * thread's cultures, so the starting values are saved first and restored in finally blocks.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRITETO.Printer.FunctionTest;
using Xunit;

namespace BRITETO.Tests
{
    /// <summary>The language menu (the window restarts in the chosen culture) and the help window.</summary>
    public class LanguageTests
    {
        [Fact]
        public void LanguageMenuRestartsTheWindowInEachLanguageAndBack()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            var seen = new List<string>();
            // Each handler gets the window the program's loop shows next, records it and picks the next language.
            System.Action<Form> Pick(string item) => form =>
            {
                // Splitting at the first capital V drops the version from the title; none of the
                // expected titles contains a V.
                seen.Add(Thread.CurrentThread.CurrentUICulture.Name + ": " + form.Text.Split('V')[0].Trim() + " / "
                    + Ui.Get<Button>(form, "btnPrintConfigInfo").Text + " / " + MyResources.choicePrinter);
                // The last handler closes the window instead of picking, so the program's loop
                // ends and Invoke returns.
                if (item == null) form.Close();
                else Ui.Get<ToolStripMenuItem>(form, item).PerformClick();
            };
            try
            {
                MethodInfo main = typeof(FormFunctionTest).Assembly.EntryPoint;
                // The first window opens in the current culture, then Chinese, Portuguese, Spanish
                // and English follow, and the fifth handler closes the English window.
                Ui.Run(() => main.Invoke(null, new object[] { new[] { "-Factory" } }),
                    Pick("chineseToolStripMenuItem"), Pick("PortugueseToolStripMenuItem"), Pick("SpaishToolStripMenuItem"),
                    Pick("englishToolStripMenuItem"), Pick(null));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
            // The first entry keeps the starting culture's name, and the test expects the English
            // texts for it.
            Assert.Equal(new[]
            {
                uiCulture.Name + ": Printer function test / Print config info / Please choose a printer.",
                "zh-CN: 打印机功能测试 / 打印配置信息 / 请选择打印机。",
                "pt-BR: Teste de funções da impressora / Imprimir configuração / Escolha uma impressora.",
                "es-VE: Prueba de funciones de la impresora / Imprimir configuración / Elija una impresora.",
                "en-US: Printer function test / Print config info / Please choose a printer.",
            }, seen);
        }

        [Fact]
        public void HelpShowsTheTextOfTheCultureElseEnglish()
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The help text follows the UI culture at the moment the menu item is clicked.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
                FormFunctionTest form = MainWindow.Open("-Customer");
                Ui.Get<ToolStripMenuItem>(form, "helpDocumentationToolStripMenuItem").PerformClick();
                // Single fails if no help window or more than one is open.
                FormPrinterTestHelp help = Application.OpenForms.OfType<FormPrinterTestHelp>().Single();
                Assert.Contains("测试页，切纸10次：切纸十次", Ui.Get<TextBox>(help, "txtHelp").Text);
                Ui.Click(help, "btnClose");
                Assert.True(help.IsDisposed);
                form.Close();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
            // Cultures with no text of their own, the empty name included, get the English help.
            foreach (string culture in new[] { "en-US", "es-VE", "pt-BR", "" })
            {
                using (var help = new FormPrinterTestHelp(culture))
                {
                    string text = Ui.Get<TextBox>(help, "txtHelp").Text;
                    Assert.StartsWith("Printer function test - help\r\n", text);
                    Assert.Contains("Test tab, Cut paper 10 times: cuts the paper ten times", text);
                }
            }
        }
    }
}
