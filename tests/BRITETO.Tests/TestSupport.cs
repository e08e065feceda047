using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRITETO.ControlsInfo.Res;
using BRITETO.EntLib.Ports;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using Xunit;

// The forms share static state (Program's flags, constFrmLocalization) and one UI thread each.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRITETO.Tests
{
    /// <summary>
    /// Starts stubs/printer/printer.py on a link of its own and collects the lines it prints.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private static int count;
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public static readonly string Root = FindRoot();

        public string Link { get; }

        public StandIn(params string[] args)
        {
            Link = "/tmp/ttyTest" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref count);
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            process = Process.Start(new ProcessStartInfo("python3", "-u \"" + Root + "/stubs/printer/printer.py\" " + Link + " " + quoted)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            Assert.True(Saw("ready"), "the stand-in did not start");
        }

        /// <summary>Everything the stand-in printed so far.</summary>
        public string Log
        {
            get { lock (lines) return string.Join("\n", lines); }
        }

        /// <summary>Waits up to two seconds for the text to appear in the log.</summary>
        public bool Saw(string text)
        {
            for (int i = 0; i < 40; i++)
            {
                if (Log.Contains(text)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>Forgets what was printed so far.</summary>
        public void Clear()
        {
            lock (lines) lines.Clear();
        }

        /// <summary>The printer object for a model on this link, as FormFunctionTest builds it.</summary>
        public BasePrinter Printer(string model, bool com = false)
        {
            BasePrinter printer = PrinterUtility.CreatePrinterObject(model);
            printer.SetPortsettings(com ? (IPortSettings)new SerialPortSettings { PortName = Link, BaudRate = 9600 } : new ParallelPortSettings { PortName = Link });
            return printer;
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/printer/printer.py"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>
    /// Drives forms as a user would: the windows an action opens (dialogs and message boxes) are handed, in the
    /// order they appear, to handlers that read and close them.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Runs the action; each window it shows goes to the next handler, which must close it. Returns the window
        /// types seen, in order.
        /// </summary>
        public static List<Form> Run(Action action, params Action<Form>[] handlers)
        {
            var seen = new List<Form>();
            Exception failure = null;
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !before.Contains(f) && !seen.Contains(f));
                if (form == null) return;
                seen.Add(form);
                if (seen.Count > handlers.Length)
                {
                    Close(form);
                    return;
                }
                timer.Stop();
                try { handlers[seen.Count - 1](form); }
                catch (Exception e)
                {
                    failure = failure ?? e;
                    Close(form);
                }
                timer.Start();
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            if (failure != null) throw new Exception("a window handler failed", failure);
            Assert.True(seen.Count == handlers.Length, "windows shown: " + string.Join(", ", seen.Select(Describe)));
            return seen;
        }

        /// <summary>A handler that records a message box's text and answers it.</summary>
        public static Action<Form> Answer(List<string> texts, DialogResult answer = DialogResult.OK)
        {
            return form =>
            {
                texts.Add(MessageText(form));
                form.DialogResult = answer;
            };
        }

        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(text != null, "not a message box: " + form.GetType().Name);
            return (string)text.GetValue(form);
        }

        public static void Close(Form form)
        {
            if (form.GetType().Name.Contains("MessageBox")) form.DialogResult = DialogResult.Cancel;
            else form.Close();
        }

        /// <summary>A private field (a control) of a form, looked up through its base types.</summary>
        public static T Get<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Click(object owner, string button)
        {
            Get<Button>(owner, button).PerformClick();
        }

        private static string Describe(Form form)
        {
            return form.GetType().Name.Contains("MessageBox") ? "message \"" + MessageText(form) + "\"" : form.GetType().Name;
        }
    }

    /// <summary>The main window as Program starts it, with a printer of the list selected.</summary>
    public static class MainWindow
    {
        public static readonly string ListFile = Path.Combine(Path.GetDirectoryName(typeof(ucPrinterListWithConfigure).Assembly.Location), "Printers.xml");

        public static void SetProgramType(string programType)
        {
            typeof(FormFunctionTest).Assembly.GetType("BRITETO.Printer.FunctionTest.Program").GetField("ProgramType").SetValue(null, programType);
        }

        /// <summary>Opens the window with an empty list, then adds and selects the model on the port (LPT unless com).</summary>
        public static FormFunctionTest Open(string programType, string model = null, string port = null, bool com = false)
        {
            File.Delete(ListFile);
            SetProgramType(programType);
            var form = new FormFunctionTest(new[] { programType });
            form.Show();
            if (model != null)
            {
                var list = Ui.Get<ucPrinterListWithConfigure>(form, "ucPrinterListWithConfigure1");
                list.dtPrinters.Rows.Add(Guid.NewGuid().ToString("N"), model, com ? "COM" : "LPT", port, "9600", model + " | " + port);
                list.lstPrinter.SelectedIndex = list.lstPrinter.Items.Count - 1;
            }
            return form;
        }

        /// <summary>Clicks a button of the main window on whichever tab holds it.</summary>
        public static void Press(FormFunctionTest form, string button)
        {
            Button b = Ui.Get<Button>(form, button);
            if (b.Parent is TabPage page) ((TabControl)page.Parent).SelectedTab = page;
            Assert.True(b.Visible && b.Enabled, button + " is not shown");
            b.PerformClick();
        }
    }
}
