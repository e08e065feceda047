/*
 * Runs a Windows Forms window for printer tests and printer settings dialogs, acting on the
 * printer chosen in an embedded list control. Each selection change marks the printer and the
 * direct port as stale. It then recomputes the buttons shown from a comma-terminated model key and
 * packs the visible ones into a two-column grid on each tab. The tab buttons share one click
 * handler. It rebuilds the printer object when needed, detects the command protocol, and then
 * either opens a dialog with that printer or writes raw bytes through a separately built port. The
 * printer, the port, the model key and the protocol are form fields shared by these steps, so the
 * handler's order of rebuild, detect, dispatch and close has to be kept. Language menu items
 * switch the thread culture and close the form, and a separate button sends a mode switch to the
 * printer and launches an external updater.
 */
namespace BRITETO.Printer.FunctionTest
{
    using BRITETO.Printer.Settings;
    using BRITETO.PrinterSetting;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using BRITETO.EntLib.Ports;
    using BRITETO.ProvideBase;

    /// <summary>
    /// Main service window. A printer chosen in the list enables two tabs, one for print tests and
    /// one for settings. Which buttons appear, and where, depends on the selected model's name and
    /// on the program type passed on the command line.
    /// </summary>
    public class FormFunctionTest : Form
    {
        /// <summary>
        /// Test-tab button that is hidden only for the exact keys KM-100, HLP106B and HLP106D. In
        /// do_Click it either prints through the printer object's helpers or writes one raw command
        /// through currentPort, depending on IsbtnBarcodeTest.
        /// </summary>
        private Button btnBarcodeTest;
        private Button btnBlackMarkSetting;
        private Button btnBlockPrint;
        private Button btnCharacterTest;
        private Button btnCLSLearnFlag;
        private Button btnCodePageTest;
        private Button btnCodeTableSetting;
        private Button btnComplexTest;
        /// <summary>
        /// Its model list, IsbtnCutPaper10Times, also decides whether the unlisted-model barcode
        /// test cuts paper and which first flag the code page dialog receives. Editing that list
        /// changes all three behaviours together.
        /// </summary>
        private Button btnCutPaper10Times;
        private Button btnDIPSetting;
        private Button btnDownloadImageFMode;
        private Button btnDownloadWebPage;
        private Button btnEthernetSetting;
        private Button btnFactorySetting;
        private Button btnFontDownload;
        private Button btnFWUpdate;
        private Button btnHardwareInfo;
        private Button btnImgDownload;
        private Button btnLabelStyleSetting;
        private Button btnMaintenanceCounter;
        private Button btnManageImage;
        private Button btnMonyBoxTest;
        private Button btnParameterSetting;
        private Button btnPrinterStatus;
        private Button btnPrintText;
        /// <summary>
        /// Besides closing the form, this button is the control that printerDataReceived and
        /// port_ErrorReceived call Invoke on. Port callbacks therefore depend on its window handle
        /// existing.
        /// </summary>
        private Button btnQuit;
        private Button ButtonIDSN;
        private Button btnPrintConfigInfo;
        private Button btnRFID;
        private Button btnSellPrint;
        private Button btnSetingAD;
        private Button btnSetPaperWidth;
        /// <summary>
        /// Settings-tab button shown only for models in DT230_Serial, and placed after every other
        /// settings button. do_Click opens Form5 with the current printer for it.
        /// </summary>
        private Button button1;
        private Button btnUSBSetting;
        /// <summary>
        /// Values of WhichProtocol, as the printer's protocol detection returns them.
        /// </summary>
        private const int ESC_PROTOCOL = 0;
        /// <summary>
        /// do_Click compares against these constants only in the raw-byte branches and the
        /// factory-restore branch. The dialog branches compare against the printer object's own
        /// ESC_Protocol and TSC_Protocol properties instead.
        /// </summary>
        private const int TSC_PROTOCOL = 1;
        /// <summary>
        /// Only the raw-byte switches in do_Click test this value. WhichProtocol gets a Star value
        /// only when the model key is in GlobalConst.StarProtocol and IsStarProtocol returns it.
        /// </summary>
        private const int STAR_PROTOCOL = 2;

        /// <summary>
        /// Bytes gathered by DataReceivedAction. SetCurrentPort resets it to null whenever a new
        /// port is built.
        /// </summary>
        private byte[] dataReceived;
        /// <summary>
        /// Direct port used by the raw-byte tests, kept separate from the port the printer object
        /// owns. SetCurrentPort builds it, do_Click opens it per click and its finally block closes
        /// it. DataReceivedAction also reads from it when called with no bytes.
        /// </summary>
        private BRITETO.EntLib.Ports.IPort currentPort;
        private IContainer components;
        /// <summary>
        /// These three start empty and are filled from MyResources by setResouresPrinter in the
        /// constructor. do_Click shows choicePrinter when nothing is selected and choiceCom when
        /// the port cannot be claimed, and portErrorAction prefixes error text with communicate.
        /// </summary>
        private string choicePrinter = "";
        private string choiceCom = "";
        private string communicate = "";
        /// <summary>
        /// It is passed as IsCustomer to the SM_L300, M240, MLP2 and MPT8 parameter dialogs. With
        /// arguments present, it is true only when Program.ProgramType equals Program.CUSTOMER.
        /// </summary>
        private bool isCustomer = true;
        /// <summary>
        /// Given directly to the black mark dialog and, ORed with isRAD, to the serial-number
        /// dialog as IsFactory.
        /// </summary>
        private bool isFactory;
        /// <summary>
        /// Also handed to the Ethernet dialog as IsRAD, and it widens factory access in the
        /// serial-number dialog.
        /// </summary>
        private bool isRAD;
        /// <summary>
        /// Copied from printer.SupportBidi at the start of do_Click and btnFWUpdate_Click. Branches
        /// that need replies from the printer show JustSupportComPort when it is false. The AD
        /// dialog instead receives its negation as a flag.
        /// </summary>
        private bool isSupportBidi;
        private bool isTechnical;
        /// <summary>
        /// Grid layout values used by SetBtnPosi: a row height of 46 px, a first column at 27 px, a
        /// top margin of 10 px and a second column at 240 px.
        /// </summary>
        private int intBtnHight = 46;
        /// <summary>
        /// Each tab has a running slot counter. CheckButtonRightsByPrinterType resets both to 0,
        /// and SetBtnPosi advances the counter of the tab it places a button on by one.
        /// </summary>
        private int intBtnSettingIdx;
        private int intBtnTestIdx;
        private int intLeft = 27;
        private int intTop = 10;
        private int intTwoLeft = 240;
        private ToolStripMenuItem PortugueseToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem chineseToolStripMenuItem;
        /// <summary>
        /// Language menu. CheckButtonRightsByPrinterType hides it whenever the full list text
        /// contains "ELGIN".
        /// </summary>
        private ToolStripMenuItem choiceToolStripMenuItem;
        /// <summary>
        /// Starts true so the first click builds the printer and port objects, and
        /// PrinterListChanged sets it again. Only SetCurrentPort clears it. SetCurrentPrinter does
        /// not, so the printer object is rebuilt on each printer-based click until a direct-port
        /// test has run.
        /// </summary>
        private bool portChanged = true;
        /// <summary>
        /// Printer object built by SetCurrentPrinter from the selected printer type and port
        /// settings, and also published through constFrmLocalization.gPrinter. Every dialog opened
        /// by do_Click receives this same instance. It stays null until the first do_Click or
        /// firmware-update click that gets past the selection check.
        /// </summary>
        private BasePrinter printer;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem helpDocumentationToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private MenuStrip menuStrip1;
        /// <summary>
        /// Comma-terminated model key. CheckButtonRightsByPrinterType, do_Click and
        /// SetFunctionVisible each recompute it from the list text before use. It is an empty
        /// string until the first of these runs.
        /// </summary>
        private string strPrinterName = "";
        private ToolStripMenuItem SpaishToolStripMenuItem;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        /// <summary>
        /// Supplies the selection state, the printer type, the port settings and the dtPrinters
        /// table. Its lstPrinter text is parsed for the model key and also searched directly for
        /// model substrings.
        /// </summary>
        private BRITETO.ControlsInfo.Res.ucPrinterListWithConfigure ucPrinterListWithConfigure1;
        /// <summary>
        /// -1 until the first click, then overwritten by detection at the start of every do_Click
        /// and btnFWUpdate_Click.
        /// </summary>
        private int WhichProtocol = -1;

        /// <summary>
        /// InitializeComponent has to run first, because the resource refresh, the event
        /// subscription and the Enabled read that follow all touch controls it creates.
        /// </summary>
        public FormFunctionTest()
        {
            this.InitializeComponent();
            // Fills the cached message strings before any handler can show them.
            this.setResouresPrinter();
            // Cleared at startup. Only CurrentCulture sets it to true, right before closing, and
            // this form never reads it.
            Program.isRun = false;
            // From here on, each selection change marks the port stale and reruns the visibility
            // pass through PrinterListChanged.
            this.ucPrinterListWithConfigure1.PrinterListChanged += new EventHandler(this.PrinterListChanged);
            // The tabs stay disabled until the printer list reports a selection.
            // CheckButtonRightsByPrinterType repeats this on every selection change.
            this.tabControl1.Enabled = this.ucPrinterListWithConfigure1.SelectedPrinter();
            // Appends the executing assembly's four-part version to the title taken from
            // resources.
            this.Text = this.Text + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The role flags are set only when arguments were passed, and they are compared against
        /// Program.ProgramType, not args. Without arguments, isCustomer stays true and the other
        /// flags stay false. The matches are exact and case-sensitive.
        /// </summary>
        public FormFunctionTest(string[] args) : this()
        {
            if ((args != null) && (args.Length > 0))
            {
                // If ProgramType matches none of the four constants, all four flags end up false,
                // including isCustomer, so the parameter dialogs then receive IsCustomer as false.
                this.isFactory = Program.ProgramType == Program.FACTORY;
                this.isTechnical = Program.ProgramType == Program.TECHNICAL;
                this.isCustomer = Program.ProgramType == Program.CUSTOMER;
                this.isRAD = Program.ProgramType == Program.RAD;
            }
        }

        /// <summary>
        /// No CharSet is given, so the StringBuilder arguments are marshalled with the
        /// platform-invoke default of ANSI. Only btnFWUpdate_Click calls this, passing a zero
        /// window handle.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(IntPtr hwnd, StringBuilder lpszOp, StringBuilder lpszFile, StringBuilder lpszParams, StringBuilder lpszDir, int FsShowCmd);

        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, int operType);
        /// <summary>
        /// Needs a bidirectional port. Models in DFU_Command first get a mode-switch sequence
        /// chosen by protocol: bytes under ESC, an ASCII text line otherwise. After that, the
        /// updater is always launched with the "Open" verb, with the FWUpdate folder under the
        /// process current directory as its working directory. ShellExecute's return value is not
        /// checked.
        /// </summary>
        private void btnFWUpdate_Click(object sender, EventArgs e)
        {
            if (this.portChanged)
            {
                this.SetCurrentPrinter();
            }
            // This reads the printer object directly. Before a printer exists, the rebuild above
            // runs only because portChanged starts true and nothing but SetCurrentPort clears it.
            this.isSupportBidi = this.printer.SupportBidi;
            if (!this.isSupportBidi)
            {
                MessageBox.Show(MyResources.JustSupportComPort);
                return;
            }
            // bytes stays null for models outside DFU_Command. In that case nothing is written and
            // the updater is started straight away.
            byte[] bytes = null;
            // Model membership uses the same comma-terminated substring test as
            // CheckButtonRightsByPrinterType.
            if (GlobalConst.DFU_Command.IndexOf(this.strPrinterName) != -1)
            {
                // Unlike do_Click, this path asks the printer for its protocol for every DFU
                // model, whether or not the model is in HaveTwoProtocol or StarProtocol.
                this.WhichProtocol = this.printer.IsESCProtocol();
                if (this.WhichProtocol == this.printer.ESC_Protocol)
                {
                    bytes = new byte[] { 0x1d, 0x75, 0x55, 170 };
                }
                else
                {
                    bytes = Encoding.GetEncoding("ASCII").GetBytes("ZZZDFUMODE\n\r");
                }
                // The port is opened and closed around the single write, so the printer object
                // does not hold it open while the external updater runs.
                this.printer.OpenPort();
                this.printer.WriteData(bytes, bytes.Length);
                this.printer.ClosePort();
            }
            // The file argument is a bare name that the shell resolves, and the working directory
            // string ends in a backslash. The final 1 is the normal-window show command.
            ShellExecute(IntPtr.Zero, new StringBuilder("Open"), new StringBuilder("Dfu Update Tool"), new StringBuilder(""), new StringBuilder(Environment.CurrentDirectory + @"\FWUpdate\"), 1);
        }

        private void btnQuit_Click(object sender, EventArgs e)
        {
            // Closing this way leaves Program.isRun false, as the constructor set it. A language
            // change is the only path that sets it to true before closing.
            base.Close();
        }

        /// <summary>
        /// Recomputes which buttons are shown for the selected model and lays them out in a grid.
        /// Counters are reset first. Test-tab buttons (true) and settings-tab buttons (false) are
        /// placed in the order of the blocks below, so reordering blocks reorders the grid. Lists
        /// named Is* show a button when the model is listed; lists named NIs* hide it when the
        /// model is listed.
        /// </summary>
        private void CheckButtonRightsByPrinterType()
        {
            this.tabControl1.Enabled = this.ucPrinterListWithConfigure1.SelectedPrinter();
            // The model key is the list text before the first '|', trimmed, with a comma added.
            // For example, "TP80 | COM3" becomes "TP80,". The GlobalConst lists are searched with
            // IndexOf, a substring test. The trailing comma keeps "TP80" from matching "TP80A,",
            // but a longer name that ends with the same characters still matches.
            this.strPrinterName = this.ucPrinterListWithConfigure1.lstPrinter.Text.Split(new char[] { '|' })[0].Trim() + ",";
            // Both counters restart at 0, so buttons are packed from the top-left on every pass
            // and hidden buttons leave no gaps. A model change can therefore shift every later
            // button.
            this.intBtnTestIdx = 0;
            this.intBtnSettingIdx = 0;
            // For a listed model, this button becomes test slot 0, at left 27 and top 10, because
            // it is the first test-tab block.
            if (GlobalConst.IsbtnPrintConfigInfo.IndexOf(this.strPrinterName) != -1)
            {
                this.btnPrintConfigInfo.Visible = true;
                this.SetBtnPosi(this.btnPrintConfigInfo, true);
            }
            else
            {
                this.btnPrintConfigInfo.Visible = false;
            }
            if (GlobalConst.IsbtnCharacterTest.IndexOf(this.strPrinterName) != -1)
            {
                this.btnCharacterTest.Visible = true;
                this.SetBtnPosi(this.btnCharacterTest, true);
            }
            else
            {
                this.btnCharacterTest.Visible = false;
            }
            if (GlobalConst.IsbtnCutPaper10Times.IndexOf(this.strPrinterName) != -1)
            {
                this.btnCutPaper10Times.Visible = true;
                this.SetBtnPosi(this.btnCutPaper10Times, true);
            }
            else
            {
                this.btnCutPaper10Times.Visible = false;
            }
            // These three models are compared exactly, comma included, not through a GlobalConst
            // list. The code page test below uses the same three names.
            if (((this.strPrinterName != "KM-100,") && (this.strPrinterName != "HLP106B,")) && (this.strPrinterName != "HLP106D,"))
            {
                this.btnBarcodeTest.Visible = true;
                this.SetBtnPosi(this.btnBarcodeTest, true);
            }
            else
            {
                this.btnBarcodeTest.Visible = false;
            }
            if (GlobalConst.IsbtnBlockPrint.IndexOf(this.strPrinterName) != -1)
            {
                this.btnBlockPrint.Visible = true;
                this.SetBtnPosi(this.btnBlockPrint, true);
            }
            else
            {
                this.btnBlockPrint.Visible = false;
            }
            if (GlobalConst.NIsbtnMonyBoxTest1.IndexOf(this.strPrinterName) == -1)
            {
                this.btnMonyBoxTest.Visible = true;
                this.SetBtnPosi(this.btnMonyBoxTest, true);
            }
            else
            {
                this.btnMonyBoxTest.Visible = false;
            }
            // The complex test is shown for every model and is always the next test-tab slot after
            // the cash drawer block.
            this.btnComplexTest.Visible = true;
            this.SetBtnPosi(this.btnComplexTest, true);
            if (((this.strPrinterName != "KM-100,") && (this.strPrinterName != "HLP106B,")) && (this.strPrinterName != "HLP106D,"))
            {
                this.btnCodePageTest.Visible = true;
                this.SetBtnPosi(this.btnCodePageTest, true);
            }
            else
            {
                this.btnCodePageTest.Visible = false;
            }
            if (GlobalConst.NIsbtnPrinterStatus.IndexOf(this.strPrinterName) == -1)
            {
                this.btnPrinterStatus.Visible = true;
                this.SetBtnPosi(this.btnPrinterStatus, true);
            }
            else
            {
                this.btnPrinterStatus.Visible = false;
            }
            if (GlobalConst.NIsbtnPrintText.IndexOf(this.strPrinterName) == -1)
            {
                this.btnPrintText.Visible = true;
                this.SetBtnPosi(this.btnPrintText, true);
            }
            else
            {
                this.btnPrintText.Visible = false;
            }
            // When shown, image management always takes settings slot 0, because this is the first
            // block that places a settings-tab button.
            if (GlobalConst.NIsbtnManageImage.IndexOf(this.strPrinterName) == -1)
            {
                this.btnManageImage.Visible = true;
                this.SetBtnPosi(this.btnManageImage, false);
            }
            else
            {
                this.btnManageImage.Visible = false;
            }
            if (GlobalConst.NIsbtnFontDownload.IndexOf(this.strPrinterName) == -1)
            {
                this.btnFontDownload.Visible = true;
                this.SetBtnPosi(this.btnFontDownload, false);
            }
            else
            {
                this.btnFontDownload.Visible = false;
            }
            // Image download reuses the image management list, so the two buttons always appear or
            // disappear together.
            if (GlobalConst.NIsbtnManageImage.IndexOf(this.strPrinterName) == -1)
            {
                this.btnImgDownload.Visible = true;
                this.SetBtnPosi(this.btnImgDownload, false);
            }
            else
            {
                this.btnImgDownload.Visible = false;
            }
            if (GlobalConst.NIsbtnDownloadImageFMode.IndexOf(this.strPrinterName) == -1)
            {
                this.btnDownloadImageFMode.Visible = true;
                this.SetBtnPosi(this.btnDownloadImageFMode, false);
            }
            else
            {
                this.btnDownloadImageFMode.Visible = false;
            }
            if (GlobalConst.NIsbtnCodePageSetting.IndexOf(this.strPrinterName) == -1)
            {
                this.btnCodeTableSetting.Visible = true;
                this.SetBtnPosi(this.btnCodeTableSetting, false);
            }
            else
            {
                this.btnCodeTableSetting.Visible = false;
            }
            if (GlobalConst.IsbtnSetingAD.IndexOf(this.strPrinterName) != -1)
            {
                // Beyond the model list, this button is offered only to the -Factory, -RAD and
                // -Technical program types. The ID/SN, CLS, counter and web page buttons further
                // down are limited to -Factory and -RAD.
                if ((((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD)) || (Program.ProgramType == Program.TECHNICAL)))
                {
                    this.btnSetingAD.Visible = true;
                    this.SetBtnPosi(this.btnSetingAD, false);
                }
            }
            else
            {
                this.btnSetingAD.Visible = false;
            }
            // This block pairs a hide list with the same three program types. When the model is
            // not in the list but the program type is another one, the block leaves Visible as it
            // was and consumes no slot.
            if (GlobalConst.NIsbtnHardwareInfo.IndexOf(this.strPrinterName) == -1)
            {
                if ((((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD)) || (Program.ProgramType == Program.TECHNICAL)))
                {
                    this.btnHardwareInfo.Visible = true;
                    this.SetBtnPosi(this.btnHardwareInfo, false);
                }
            }
            else
            {
                this.btnHardwareInfo.Visible = false;
            }
            if (GlobalConst.NIsButtonIDSN.IndexOf(this.strPrinterName) == -1)
            {
                if ((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD))
                {
                    this.ButtonIDSN.Visible = true;
                    this.SetBtnPosi(this.ButtonIDSN, false);
                }
            }
            else
            {
                this.ButtonIDSN.Visible = false;
            }
            if (GlobalConst.IsbtnRFID.IndexOf(this.strPrinterName) != -1)
            {
                this.btnRFID.Visible = true;
                this.SetBtnPosi(this.btnRFID, false);
            }
            else
            {
                this.btnRFID.Visible = false;
            }
            if (GlobalConst.IsbtnSellPrint.IndexOf(this.strPrinterName) != -1)
            {
                this.btnSellPrint.Visible = true;
                this.SetBtnPosi(this.btnSellPrint, false);
            }
            else
            {
                this.btnSellPrint.Visible = false;
            }
            if (GlobalConst.IsbtnLabelStyleSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnLabelStyleSetting.Visible = true;
                this.SetBtnPosi(this.btnLabelStyleSetting, false);
            }
            else
            {
                this.btnLabelStyleSetting.Visible = false;
            }
            if (GlobalConst.IsbtnDIPSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnDIPSetting.Visible = true;
                this.SetBtnPosi(this.btnDIPSetting, false);
            }
            else
            {
                this.btnDIPSetting.Visible = false;
            }
            if (GlobalConst.IsbtnParameterSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnParameterSetting.Visible = true;
                this.SetBtnPosi(this.btnParameterSetting, false);
            }
            else
            {
                this.btnParameterSetting.Visible = false;
            }
            if (GlobalConst.IsbtnSetPaperWidth.IndexOf(this.strPrinterName) != -1)
            {
                this.btnSetPaperWidth.Visible = true;
                this.SetBtnPosi(this.btnSetPaperWidth, false);
            }
            else
            {
                this.btnSetPaperWidth.Visible = false;
            }
            if (GlobalConst.IsbtnEthernetSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnEthernetSetting.Visible = true;
                this.SetBtnPosi(this.btnEthernetSetting, false);
            }
            else
            {
                this.btnEthernetSetting.Visible = false;
            }
            if (GlobalConst.IsbtnCLSLearnFlag.IndexOf(this.strPrinterName) != -1)
            {
                if ((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD))
                {
                    this.btnCLSLearnFlag.Visible = true;
                    this.SetBtnPosi(this.btnCLSLearnFlag, false);
                }
            }
            else
            {
                this.btnCLSLearnFlag.Visible = false;
            }
            if (GlobalConst.IsbtnMaintenanceCounter.IndexOf(this.strPrinterName) != -1)
            {
                if ((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD))
                {
                    this.btnMaintenanceCounter.Visible = true;
                    this.SetBtnPosi(this.btnMaintenanceCounter, false);
                }
            }
            else
            {
                this.btnMaintenanceCounter.Visible = false;
            }
            if (GlobalConst.IsbtnDownloadWebPage.IndexOf(this.strPrinterName) != -1)
            {
                if ((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD))
                {
                    //如果是这些类型的打印机，则显示下载网页按钮
                    this.btnDownloadWebPage.Visible = true;
                    this.SetBtnPosi(this.btnDownloadWebPage, false);
                }
            }
            else
            {
                this.btnDownloadWebPage.Visible = false;
            }
            if (GlobalConst.IsbtnFactorySetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnFactorySetting.Visible = true;
                this.SetBtnPosi(this.btnFactorySetting, false);
            }
            else
            {
                this.btnFactorySetting.Visible = false;
            }
            if (GlobalConst.IsbtnBlackMarkSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnBlackMarkSetting.Visible = true;
                this.SetBtnPosi(this.btnBlackMarkSetting, false);
            }
            else
            {
                this.btnBlackMarkSetting.Visible = false;
            }
            if (GlobalConst.IsbtnUSBSetting.IndexOf(this.strPrinterName) != -1)
            {
                this.btnUSBSetting.Visible = true;
                this.SetBtnPosi(this.btnUSBSetting, false);
            }
            else
            {
                this.btnUSBSetting.Visible = false;
            }
            // This is the last settings-tab block, so button1 always takes the next free settings
            // slot after every other visible settings button.
            if (GlobalConst.DT230_Serial.IndexOf(this.strPrinterName) != -1)
            {
                this.button1.Visible = true;
                this.SetBtnPosi(this.button1, false);
            }
            else
            {
                this.button1.Visible = false;
            }
            // Menu visibility is tested against the full list text, not the comma key, so "ELGIN"
            // matches anywhere in the entry.
            if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("ELGIN") != -1)
            {
                this.choiceToolStripMenuItem.Visible = false;
            }
            else
            {
                this.choiceToolStripMenuItem.Visible = true;
            }
            if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G80") != -1)
            {
                this.choiceToolStripMenuItem.Visible = false;
            }
            else
            {
                this.chineseToolStripMenuItem.Visible = true;
            }
        }

        private void chineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each language item passes a culture name to CurrentCulture, which also closes this
            // form.
            this.CurrentCulture("zh-CN");
        }

        /// <summary>
        /// Sets the formatting culture and the UI culture on the UI thread, recaches the resource
        /// strings, and closes this form with Program.isRun set to true. The new culture therefore
        /// applies to whatever is created after this form closes.
        /// </summary>
        private void CurrentCulture(string culture)
        {
            // new CultureInfo throws for an unknown name. The menu handlers pass only the names
            // en-US, zh-CN, es-VE and pt-BR.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            this.setResouresPrinter();
            base.Refresh();
            // This is the only assignment of true in the form. Quitting or closing the window any
            // other way leaves the constructor's false in place.
            Program.isRun = true;
            base.Close();
        }

        /// <summary>
        /// Appends incoming bytes to dataReceived and must run on the UI thread. When no bytes are
        /// passed in, up to 16 bytes read from the port are used instead. For example, 3 stored
        /// bytes plus 2 new ones give a fresh 5-byte array with the old bytes first.
        /// </summary>
        private void DataReceivedAction(byte[] data)
        {
            // The 16-byte scratch buffer caps what one poll can add. A ReadData result of 0 yields
            // an empty array, and appending it leaves dataReceived the same length.
            byte[] targetArray = new byte[0x10];
            int count = 0;
            if ((data == null) || (data.Length == 0))
            {
                // currentPort must already exist here, since this method never builds one. It is
                // only set by SetCurrentPort.
                count = this.currentPort.ReadData(targetArray, 0, 0x10);
                data = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    data[i] = targetArray[i];
                }
            }
            // On the first call, the incoming array reference is stored as the buffer itself.
            // Later calls always allocate a new combined array.
            if (this.dataReceived == null)
            {
                this.dataReceived = data;
            }
            else
            {
                byte[] combined = new byte[this.dataReceived.Length + data.Length];
                for (int index = 0; index < this.dataReceived.Length; index++)
                {
                    combined[index] = this.dataReceived[index];
                }
                for (int j = 0; j < data.Length; j++)
                {
                    combined[this.dataReceived.Length + j] = data[j];
                }
                this.dataReceived = combined;
            }
        }

        /// <summary>
        /// Shared click handler for every tab button. The order matters. It confirms a printer is
        /// selected, rebuilds the printer if needed, looks up the data row, checks that the port
        /// can be claimed, recomputes the model key, detects the protocol, and only then dispatches
        /// on the sender. Any exception goes to the provider's exception handler, and the finally
        /// block closes both ports.
        /// </summary>
        private void do_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection, only the message is shown. The finally block still runs and
                // closes any port left open.
                if (!this.ucPrinterListWithConfigure1.SelectedPrinter())
                {
                    MessageBox.Show(this.choicePrinter);
                }
                else
                {
                    // The rebuild comes before the data row lookup and the claim check, so both
                    // see the printer for the current selection. It also reruns the visibility
                    // pass.
                    if (this.portChanged)
                    {
                        this.SetCurrentPrinter();
                    }
                    // SelectedValue holds the printer ID used to find the row in dtPrinters. If it
                    // is null, ToString throws and the catch block reports it.
                    string selectedPrinterID = this.ucPrinterListWithConfigure1.lstPrinter.SelectedValue.ToString().Trim();
                    // Single quotes are doubled for the DataTable.Select filter syntax. If no row
                    // matches, [0] throws, and the catch below reports it.
                    DataRow row = this.ucPrinterListWithConfigure1.dtPrinters.Select("ID='" + selectedPrinterID.Replace("'", "''") + "'")[0];
                    this.isSupportBidi = this.printer.SupportBidi;
                    // A port that cannot be claimed stops the click here, before the model key is
                    // recomputed and before protocol detection runs.
                    if (!this.printer.CanClaimPort)
                    {
                        MessageBox.Show(this.choiceCom);
                    }
                    else
                    {
                        // Recomputed here as well, so the branches below use the key for the
                        // current list text even if no layout pass has run since the text changed.
                        this.strPrinterName = this.ucPrinterListWithConfigure1.lstPrinter.Text.Split(new char[] { '|' })[0].Trim() + ",";
                        // WhichProtocol is recomputed on every click before any branch reads it.
                        // Two-protocol models and Star models ask the printer object. All other
                        // models get the printer's ESC value.
                        if (GlobalConst.HaveTwoProtocol.IndexOf(this.strPrinterName) != -1)
                        {
                            this.WhichProtocol = this.printer.IsESCProtocol();
                        }
                        else if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                        {
                            this.WhichProtocol = this.printer.IsStarProtocol();
                        }
                        else
                        {
                            this.WhichProtocol = this.printer.ESC_Protocol;
                        }
                        if (sender == this.btnComplexTest)
                        {
                            Program.isBRITETOPrinterTest = false;
                            if (Program.isBRITETOPrinterTest)
                            {
                                FormPrintText text = new FormPrintText(Program.isUS);
                                text.SetPrinter(this.printer);
                                text.ShowDialog();
                            }
                            else
                            {
                                FormPrintText2 text = new FormPrintText2(Program.isUS);
                                text.SetPrinter(this.printer);
                                text.ShowDialog();
                            }
                        }
                        else if (sender == this.btnManageImage)
                        {
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                FormManageImages images = new FormManageImages();
                                images.SetPrinter(this.printer, false, this.WhichProtocol);
                                images.ShowDialog();
                            }
                        }
                        else if (sender == this.btnDownloadImageFMode)
                        {
                            // Flash-mode image download is offered only under the ESC protocol,
                            // and only after the user confirms. The other protocols get a message
                            // naming TSC or Star.
                            if (this.WhichProtocol == this.printer.ESC_Protocol)
                            {
                                if ((MessageBox.Show(MyResources.PSFMode, MyResources.note, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes))
                                {
                                    new FormDownloadImages(this.printer, true, this.WhichProtocol).ShowDialog();
                                }
                            }
                            else
                            {
                                // Any value other than the printer's TSC value, including Star or
                                // an unrecognised value, gets the Star message.
                                MessageBox.Show((this.WhichProtocol == this.printer.TSC_Protocol) ? MyResources.NoTSCFunction : MyResources.NoSTARFunction);
                            }
                        }
                        else if (sender == this.btnPrinterStatus)
                        {
                            // The LPT check comes before the bidirectional check. LPT ports are
                            // refused unless the model is in PPTII_Serial.
                            if (row["PortType"].ToString().ToUpper().Contains("LPT") && (GlobalConst.PPTII_Serial.IndexOf(this.strPrinterName) == -1))
                            {
                                MessageBox.Show(MyResources.LPTPortCannotSupportThisFeature);
                            }
                            else if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                FormPrinterStatus status = new FormPrinterStatus();
                                status.WhichProtocol = this.WhichProtocol;
                                status.SetPrinter(this.printer);
                                status.ShowDialog();
                            }
                        }
                        else if (sender == this.btnFontDownload)
                        {
                            // Non-ESC protocols use the three-argument constructor with an empty
                            // string and true. The RFID and web page buttons reuse this dialog
                            // with a two-argument form and a mode string.
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else if (this.WhichProtocol == this.printer.ESC_Protocol)
                            {
                                new BRITETO.Printer.Settings.FormDownloadFonts(this.printer).ShowDialog();
                            }
                            else
                            {
                                new BRITETO.Printer.Settings.FormDownloadFonts(this.printer, "", true).ShowDialog();
                            }
                        }
                        else if (sender == this.btnPrintText)
                        {
                            // Opens without the bidirectional check that the image, font and
                            // status branches apply.
                            FormPrintTextTest test = new FormPrintTextTest();
                            test.SetPrinter(this.printer);
                            test.ShowDialog();
                        }
                        else if (sender == this.btnCodeTableSetting)
                        {
                            FormCodeTableSetting setting = new FormCodeTableSetting();
                            setting.SetPrinter(this.printer);
                            // Here the protocol is set after SetPrinter, whereas the status dialog
                            // gets it before SetPrinter. Keep each order when editing these
                            // branches.
                            setting.WhichProtocol = this.WhichProtocol;
                            setting.ShowDialog();
                        }
                        else if (sender == this.btnImgDownload)
                        {
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                new FormDownloadImages(this.printer, false, this.WhichProtocol).ShowDialog();
                            }
                        }
                        else if (sender == this.btnSetingAD)
                        {
                            FormSetingAD ad = new FormSetingAD();
                            // The second argument is the negation of isSupportBidi, so the dialog
                            // is told when the port cannot answer. This branch does not refuse
                            // such ports.
                            ad.SetPrinter(this.printer, !this.isSupportBidi);
                            ad.ShowDialog();
                        }
                        else if (sender == this.btnHardwareInfo)
                        {
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                // The printer is handed over twice, through the constructor and
                                // again through SetPrinter.
                                FormSettingHardware hardware = new FormSettingHardware(this.printer);
                                hardware.SetPrinter(this.printer);
                                hardware.ShowDialog();
                            }
                        }
                        else if (sender == this.ButtonIDSN)
                        {
                            // Declared outside both Star blocks, so one variable carries the
                            // before-frame and then the after-frame.
                            byte[] buffer;
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                // Star models get a 4-byte frame before the dialog and the same
                                // frame with the last byte set to 1 after it. The two writes must
                                // bracket ShowDialog, so the after-frame is sent once the dialog
                                // closes.
                                if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                                {
                                    // The port is opened only when the printer object does not
                                    // already hold it open. After the dialog, the finally block
                                    // closes it whether or not the dialog left it open.
                                    if (!this.printer.IsPortOpen)
                                    {
                                        this.printer.OpenPort();
                                    }
                                    buffer = new byte[] { 0x1b, 0x1b, 0x80, 0 };
                                    this.printer.WriteData(buffer, 4);
                                }
                                FormSetingIDSN sn = new FormSetingIDSN();
                                sn.SetPrinter(this.printer);
                                // Factory-level access in the serial-number dialog is granted to
                                // both -Factory and -RAD.
                                sn.IsFactory = this.isFactory || this.isRAD;
                                // The read action is requested before the dialog is shown, so the
                                // dialog starts from whatever that read loaded.
                                sn.DoAction(FormSetingIDSN.Action.Read);
                                sn.ShowDialog();
                                if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                                {
                                    // The open state is checked again because the dialog had the
                                    // printer while it ran, and the after-frame needs an open
                                    // port.
                                    if (!this.printer.IsPortOpen)
                                    {
                                        this.printer.OpenPort();
                                    }
                                    buffer = new byte[] { 0x1b, 0x1b, 0x80, 1 };
                                    this.printer.WriteData(buffer, 4);
                                }
                            }
                        }
                        else if (sender == this.btnSellPrint)
                        {
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                frmSavingPrintSetting setting = new frmSavingPrintSetting();
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                            }
                        }
                        else if (sender == this.btnParameterSetting)
                        {
                            byte[] buffer;
                            // The dialog is chosen by substring matches on the full list text, and
                            // the first match wins. So "M250", "SM-L200" and "MPTEII" are checked
                            // before the M240 group. "M-1" also matches any name containing it,
                            // such as "M-10". "PPTII-A" already covers "PPTII-A(ETH)".
                            if ((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M250") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("SM-L200") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPTEII") != -1)))
                            {
                                // Same before/after Star frame pair as the serial-number dialog,
                                // wrapped around the parameter dialog.
                                if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                                {
                                    if (!this.printer.IsPortOpen)
                                    {
                                        this.printer.OpenPort();
                                    }
                                    buffer = new byte[] { 0x1b, 0x1b, 0x80, 0 };
                                    this.printer.WriteData(buffer, 4);
                                }
                                // The SM_L300 dialog takes the protocol through its constructor.
                                // The M240, MLP2 and MPT8 dialogs below are not given the protocol
                                // at all.
                                FormSetting_SM_L300 setting = new FormSetting_SM_L300(this.WhichProtocol);
                                setting.IsCustomer = this.isCustomer;
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                                if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                                {
                                    if (!this.printer.IsPortOpen)
                                    {
                                        this.printer.OpenPort();
                                    }
                                    buffer = new byte[] { 0x1b, 0x1b, 0x80, 1 };
                                    this.printer.WriteData(buffer, 4);
                                }
                            }
                            else if ((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M240") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPT-II") != -1)|| (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M-1") != -1))
                            {
                                FormSetting_M240 setting = new FormSetting_M240();
                                setting.IsCustomer = this.isCustomer;
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                            }
                            else if ((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MLP2") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M-5") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MLP58A") != -1))
                            {
                                FormSetting_MLP2 setting = new FormSetting_MLP2();
                                setting.IsCustomer = this.isCustomer;
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                            }
                            else if ((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPT8") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M-8") != -1))
                            {
                                FormSetting_MPT8 setting = new FormSetting_MPT8();
                                setting.IsCustomer = this.isCustomer;
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                            }
                            else if (((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX 58") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A(ETH)") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS58A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G58") != -1))
                            {
                                // This dialog and the generic fallback below are the two in this
                                // chain that are not given IsCustomer.
                                FormDIPSettingPPTII_A setting = new FormDIPSettingPPTII_A();
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                            }
                            else
                            {
                                // Models whose list text matches none of the substrings above use
                                // the generic dialog. It is the only one that gets the protocol as
                                // a property and reports one back.
                                FormSetting setting = new FormSetting();
                                setting.WhichProtocol = this.WhichProtocol;
                                setting.SetPrinter(this.printer);
                                setting.ShowDialog();
                                // Only the generic setting dialog writes a protocol back. The next
                                // do_Click detects it again before using it.
                                this.WhichProtocol = setting.WhichProtocol;
                            }
                        }
                        else if (sender == this.btnLabelStyleSetting)
                        {
                            FormLabelStyleSetting setting = new FormLabelStyleSetting();
                            setting.SetPrinter(this.printer);
                            setting.ShowDialog();
                        }
                        else if (sender == this.btnSetPaperWidth)
                        {
                            FormSetPaperWidth width = new FormSetPaperWidth();
                            width.SetPrinter(this.printer);
                            width.ShowDialog();
                        }
                        else if (sender == this.button1)
                        {
                            // Form5 receives the printer only through its constructor. No
                            // SetPrinter call follows.
                            new Form5(this.printer).ShowDialog();
                        }
                        else if (sender == this.btnRFID)
                        {
                            // The RFID button reuses the font download dialog with the mode string
                            // "RFID", just as the web page button uses "WebPage".
                            new BRITETO.Printer.Settings.FormDownloadFonts(this.printer, "RFID").ShowDialog();
                        }
                        else if (sender == this.btnDIPSetting)
                        {
                            if (!this.isSupportBidi)
                            {
                                MessageBox.Show(MyResources.JustSupportComPort);
                            }
                            else
                            {
                                FormSetingDIP sdip = new FormSetingDIP();
                                sdip.SetPrinter(this.printer);
                                sdip.ShowDialog();
                            }
                        }
                        else if (sender == this.btnEthernetSetting)
                        {
                            FormSettingEthernet ethernet = new FormSettingEthernet();
                            ethernet.SetPrinter(this.printer);
                            ethernet.IsRAD = this.isRAD;
                            ethernet.ShowDialog();
                        }
                        else if (sender == this.btnCLSLearnFlag)
                        {
                            FormCLSLearnFlag flag = new FormCLSLearnFlag();
                            flag.SetPrinter(this.printer);
                            flag.ShowDialog();
                        }
                        else if (sender == this.btnMaintenanceCounter)
                        {
                            byte[] buffer;
                            // Same before/after Star frame pair, wrapped around the maintenance
                            // counter dialog.
                            if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                            {
                                if (!this.printer.IsPortOpen)
                                {
                                    this.printer.OpenPort();
                                }
                                buffer = new byte[] { 0x1b, 0x1b, 0x80, 0 };
                                this.printer.WriteData(buffer, 4);
                            }
                            FormMaintenanceCounter counter = new FormMaintenanceCounter();
                            counter.SetPrinter(this.printer);
                            counter.ShowDialog();
                            if (GlobalConst.StarProtocol.IndexOf(this.strPrinterName) != -1)
                            {
                                if (!this.printer.IsPortOpen)
                                {
                                    this.printer.OpenPort();
                                }
                                buffer = new byte[] { 0x1b, 0x1b, 0x80, 1 };
                                this.printer.WriteData(buffer, 4);
                            }
                        }
                        else if (sender == this.btnDownloadWebPage)
                        {
                            //点击下载网页按钮弹出设置参数对话框
                            new BRITETO.Printer.Settings.FormDownloadFonts(this.printer, "WebPage").ShowDialog();
                        }
                        else if (sender == this.btnFactorySetting)
                        {
                            // The restore bytes are sent only when the user confirms and the
                            // protocol value is 0. For any other protocol, the confirmation dialog
                            // closes with nothing sent.
                            if ((MessageBox.Show(MyResources.RestoreFactorySetting, MyResources.note, MessageBoxButtons.YesNo) == DialogResult.Yes) && (this.WhichProtocol == ESC_PROTOCOL))
                            {
                                if (!this.printer.IsPortOpen)
                                {
                                    this.printer.OpenPort();
                                }
                                byte[] buffer = new byte[] { 0x12, 0x52 };
                                this.printer.WriteData(buffer, buffer.Length);
                                // The success message follows the write directly, and no reply
                                // from the printer is read.
                                MessageBox.Show(MyResources.sendCodeSuccess);
                            }
                        }
                        else if (sender == this.btnBlackMarkSetting)
                        {
                            FormBlackMarkSetting setting = new FormBlackMarkSetting();
                            setting.SetPrinter(this.printer);
                            // Only isFactory is passed, so -RAD does not get the factory flag in
                            // this dialog, unlike in the serial-number dialog.
                            setting.IsFactory = this.isFactory;
                            setting.ShowDialog();
                        }
                        else if (sender == this.btnUSBSetting)
                        {
                            FormUSBSetting setting = new FormUSBSetting();
                            setting.SetPrinter(this.printer);
                            setting.ShowDialog();
                        }
                        else
                        {
                            // From here on, the tests write raw bytes through currentPort instead
                            // of the printer object. The port is rebuilt when the list selection
                            // changed or none exists yet, and it is opened here without
                            // asynchronous receive.
                            if (this.portChanged || (this.currentPort == null))
                            {
                                // SetCurrentPort clears portChanged, so later printer-based clicks
                                // keep the existing printer object instead of rebuilding it, until
                                // the selection changes again.
                                this.SetCurrentPort();
                            }
                            // Set before OpenPort, so the port opens with asynchronous receive off
                            // and the cash drawer reads below go through ReadData.
                            this.currentPort.ReceiveDataAsync = false;
                            // The direct port is opened even for branches that end up printing
                            // through the printer object, such as the unlisted-model barcode and
                            // block print paths.
                            this.currentPort.OpenPort();
                            if (sender == this.btnBarcodeTest)
                            {
                                byte[] buffer;
                                // Models not in IsbtnBarcodeTest use the printer object's barcode
                                // helpers. Protocol 1 uses the TSC helper. Protocol 0 prints,
                                // feeds 3 lines, and cuts only for models in the cut list. Any
                                // other value prints nothing. The four named models return without
                                // printing.
                                if (GlobalConst.IsbtnBarcodeTest.IndexOf(this.strPrinterName) == -1)
                                {
                                    // This exact-key check also includes HLP106A, which the
                                    // visibility pass does not name. That model can reach this
                                    // point with the barcode button visible.
                                    if ((this.strPrinterName == "KM-100,") || (this.strPrinterName == "HLP106A,") || (this.strPrinterName == "HLP106B,") || (this.strPrinterName == "HLP106D,"))
                                    {
                                        // The early return still runs the finally block, so the
                                        // direct port opened above gets closed.
                                        return;
                                    }
                                    if (TSC_PROTOCOL == this.WhichProtocol)
                                    {
                                        this.printer.btnBarcodeTestTSCCode();
                                    }
                                    else if (this.WhichProtocol == ESC_PROTOCOL)
                                    {
                                        this.printer.btnBarcodeTestCode();
                                        this.printer.FeedLine(3);
                                        if (GlobalConst.IsbtnCutPaper10Times.IndexOf(this.strPrinterName) != -1)
                                        {
                                            this.printer.CutPaper();
                                        }
                                    }
                                }
                                else
                                {
                                    // Models listed in IsbtnBarcodeTest get one raw command.
                                    // Protocols 0 and 1 and the default share the same two bytes,
                                    // and only protocol 2 differs.
                                    switch (this.WhichProtocol)
                                    {
                                        case ESC_PROTOCOL:
                                            buffer = new byte[] { 0x12, 0x57 };
                                            break;

                                        case TSC_PROTOCOL:
                                            buffer = new byte[] { 0x12, 0x57 };
                                            break;

                                        case STAR_PROTOCOL:
                                            buffer = new byte[] { 0x1d, 0x1e, 0x7b, 0x7d, 2 };
                                            break;

                                        default:
                                            buffer = new byte[] { 0x12, 0x57 };
                                            break;
                                    }
                                    // The raw command goes through currentPort, not through the
                                    // printer object, so the printer object's port state is not
                                    // touched by this write.
                                    this.currentPort.WriteData(buffer, 0, buffer.Length);
                                }
                            }
                            else if (sender == this.btnBlockPrint)
                            {
                                byte[] buffer;
                                // Unlisted models print through the printer object. Listed models
                                // get a raw command by protocol, and under protocol 0 the
                                // OIsbtnBlockPrint list picks between two byte sequences.
                                if (GlobalConst.IsbtnBlockPrint.IndexOf(this.strPrinterName) == -1)
                                {
                                    // No protocol check is made on this path. The printer object's
                                    // helper runs whatever WhichProtocol is.
                                    this.printer.btnBlockPrintCode();
                                }
                                else
                                {
                                    switch (this.WhichProtocol)
                                    {
                                        case ESC_PROTOCOL:
                                            if (GlobalConst.OIsbtnBlockPrint.IndexOf(this.strPrinterName) == -1)
                                            {
                                                buffer = new byte[] { 0x12, 0x56 };
                                            }
                                            else
                                            {
                                                buffer = new byte[] { 0x1b, 0x1b, 4 };
                                            }
                                            break;

                                        case TSC_PROTOCOL:
                                            // Under protocol 1, listed models get a 15-byte
                                            // sequence here instead of the two-byte command used
                                            // under protocol 0.
                                            buffer = new byte[] { 90, 90, 90, 68, 0x45, 0x4e, 0x53, 0x49, 0x54, 0x59, 0x54, 0x53, 0x54, 13, 10 };
                                            break;

                                        case STAR_PROTOCOL:
                                            buffer = new byte[] { 0x1d, 0x1e, 0x7b, 0x7d, 1 };
                                            break;

                                        default:
                                            buffer = new byte[] { 0x12, 0x56 };
                                            break;
                                    }
                                    this.currentPort.WriteData(buffer, 0, buffer.Length);
                                }
                            }
                            else if (sender == this.btnCharacterTest)
                            {
                                byte[] buffer;
                                // Protocols 0 and 1 and the default send identical bytes, and only
                                // protocol 2 has its own sequence.
                                switch (this.WhichProtocol)
                                {
                                    case ESC_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 40, 0x41, 2, 0, 0, 3 };
                                        break;

                                    case TSC_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 40, 0x41, 2, 0, 0, 3 };
                                        break;

                                    case STAR_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 0x1e, 0x7b, 0x7d, 1 };
                                        break;

                                    default:
                                        buffer = new byte[] { 0x1d, 40, 0x41, 2, 0, 0, 3 };
                                        break;
                                }
                                // The character test has no model list and no bidirectional check,
                                // so every model gets the raw bytes for its protocol.
                                this.currentPort.WriteData(buffer, 0, buffer.Length);
                            }
                            else if (sender == this.btnCodePageTest)
                            {
                                byte[] buffer;
                                // Unlisted models open the code page dialog, but only under
                                // protocol 0. The dialog gets two flags: whether the model is in
                                // the cut list and whether it is in the Use58mm list. Listed
                                // models instead get a raw command, and protocol 1 is refused.
                                if (GlobalConst.IsbtnCodePageTest.IndexOf(this.strPrinterName) == -1)
                                {
                                    // Any protocol other than 0 gets the TSC message, including
                                    // the Star value.
                                    if (this.WhichProtocol != ESC_PROTOCOL)
                                    {
                                        MessageBox.Show(MyResources.NoTSCFunction);
                                        return;
                                    }
                                    // For example, a model in the cut list but not in Use58mm
                                    // opens the dialog with true and false.
                                    FormCodepageTestPrint print = new FormCodepageTestPrint(GlobalConst.IsbtnCutPaper10Times.IndexOf(this.strPrinterName) != -1, GlobalConst.Use58mm.IndexOf(this.strPrinterName) != -1);
                                    print.SetPrinter(this.printer);
                                    print.ShowDialog();
                                    // Returns before the raw write below. The finally block still
                                    // closes the direct port that was opened for nothing.
                                    return;
                                }
                                switch (this.WhichProtocol)
                                {
                                    case ESC_PROTOCOL:
                                        buffer = new byte[] { 0x12, 0x30 };
                                        break;

                                    case TSC_PROTOCOL:
                                        MessageBox.Show(MyResources.NoTSCFunction);
                                        return;

                                    case STAR_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 0x1e, 0x7b, 0x7d, 4 };
                                        break;

                                    default:
                                        buffer = new byte[] { 0x12, 0x30 };
                                        break;
                                }
                                this.currentPort.WriteData(buffer, 0, buffer.Length);
                            }
                            else if (sender == this.btnCutPaper10Times)
                            {
                                // Sends the same 4 bytes ten times with 1 s between them. The loop
                                // runs on the UI thread, so the form stops responding for about 10
                                // seconds.
                                byte[] buffer = new byte[] { 0x1d, 0x56, 0x42, 1 };
                                // Each pass writes all 4 bytes and then sleeps 1000 ms. The sleep
                                // also follows the tenth write, so the loop takes about 10 s in
                                // total.
                                for (int i = 0; i < 10; i++)
                                {
                                    this.currentPort.WriteData(buffer, 0, 4);
                                    Thread.Sleep(1000);
                                }
                            }
                            else if (sender == this.btnPrintConfigInfo)
                            {
                                // OpenPort was already called just before the dispatch, so this
                                // check normally finds the port open and skips the call.
                                if (!this.currentPort.IsOpen)
                                {
                                    this.currentPort.OpenPort();
                                }
                                byte[] buffer = null;
                                // Protocols 0 and the default share a sequence. Protocol 1 sends a
                                // text line ending in CR LF, and protocol 2 has its own sequence.
                                switch (this.WhichProtocol)
                                {
                                    case ESC_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 40, 0x41, 2, 0, 0, 2 };
                                        break;

                                    case TSC_PROTOCOL:
                                        buffer = new byte[] { 0x53, 0x45, 0x4c, 70, 0x54, 0x45, 0x53, 0x54, 13, 10 };
                                        break;

                                    case STAR_PROTOCOL:
                                        buffer = new byte[] { 0x1d, 0x1e, 0x7b, 0x7d, 0 };
                                        break;

                                    default:
                                        buffer = new byte[] { 0x1d, 40, 0x41, 2, 0, 0, 2 };
                                        break;
                                }
                                this.currentPort.WriteData(buffer, 0, buffer.Length);
                            }
                            else if (sender == this.btnMonyBoxTest)
                            {
                                if (!this.isSupportBidi)
                                {
                                    MessageBox.Show(MyResources.JustSupportComPort);
                                }
                                else
                                {
                                    // The cash drawer path first writes a 3-byte status request
                                    // and reads a 1-byte reply, and only bit 0 of that reply
                                    // decides whether pulses are sent. For example, a reply of
                                    // 0x01 sends the pulse bytes, while a reply of 0x02 reports
                                    // the drawer as opened and sends nothing.
                                    bool drawerClosed;
                                    byte[] statusRequest = new byte[] { 0x1d, 0x72, 2 };
                                    // The status byte starts at 1. If ReadData leaves it
                                    // unchanged, the bit test reads 1 and treats the drawer as
                                    // closed.
                                    byte[] status = new byte[1] { 1 };
                                    byte[] pulses = new byte[] { 0x1b, 0x70, 0, 0x80, 0x80, 0x1b, 0x70, 1, 0x80, 0x80 };
                                    // Models in LPQ_Serial get the pulse bytes with no status
                                    // exchange, and a fixed message follows without any reply
                                    // being read.
                                    if (GlobalConst.LPQ_Serial.Contains(this.strPrinterName))
                                    {
                                        this.currentPort.WriteData(pulses, 0, pulses.Length);
                                        // This message is a literal rather than a resource string,
                                        // so it does not follow the language menu.
                                        MessageBox.Show("开钱箱指令已发送!");
                                    }
                                    else
                                    {
                                        this.currentPort.WriteData(statusRequest, 0, statusRequest.Length);
                                        // The one-byte buffer is reused for both status reads, so
                                        // the second reply overwrites the first.
                                        this.currentPort.ReadData(status, 0, status.Length);
                                        drawerClosed = (status[0] & 1) > 0;
                                        if (drawerClosed)
                                        {
                                            this.currentPort.WriteData(pulses, 0, pulses.Length);
                                            // After the pulses it waits 140 ms and then asks for
                                            // status again. Bit 0 set still reports "not opened",
                                            // and bit 0 clear reports "opened".
                                            Thread.Sleep(140);
                                            this.currentPort.WriteData(statusRequest, 0, statusRequest.Length);
                                            this.currentPort.ReadData(status, 0, status.Length);
                                            drawerClosed = (status[0] & 1) > 0;
                                            if (!drawerClosed)
                                            {
                                                MessageBox.Show(MyResources.cashDrawerIsOpened);
                                            }
                                            else
                                            {
                                                MessageBox.Show(MyResources.cashDrawerIsNotOpened);
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show(MyResources.cashDrawerIsOpened);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any step end up here, including the data row lookup, the port
                // calls and the dialogs. The finally block runs afterwards.
                CurrentProvider.ExceptionHandler.ProcessException(this, exception);
            }
            finally
            {
                // The finally block closes the printer object and the direct port whichever branch
                // ran, including the dialog branches that never opened them. It also turns
                // ReceiveDataAsync off again, so each click starts and ends with both ports
                // closed.
                if ((this.printer != null) && this.printer.IsPortOpen)
                {
                    this.printer.ClosePort();
                }
                if (this.currentPort != null)
                {
                    if (this.currentPort.IsOpen)
                    {
                        this.currentPort.ClosePort();
                    }
                    this.currentPort.ReceiveDataAsync = false;
                }
            }
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentCulture("en-US");
        }

        /// <summary>
        /// Runs the first visibility and layout pass once the designer layout has been applied.
        /// </summary>
        private void FormFunctionTest_Load(object sender, EventArgs e)
        {
            // At this point no printer object exists yet, so only the list-based visibility and
            // layout apply.
            this.CheckButtonRightsByPrinterType();
        }

        private void helpDocumentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The help window is chosen by the current UI culture name, such as "en-US", and is
            // opened non-modally.
            new FormPrinterTestHelp(Thread.CurrentThread.CurrentUICulture.Name).Show();
        }

        /// <summary>
        /// Invoke is synchronous, so the port's callback thread waits until the UI thread has
        /// appended the bytes. It throws if btnQuit has no window handle yet or has been disposed.
        /// </summary>
        private void printerDataReceived(DataReceivedEventArgs args)
        {
            // BytesReceived is read inside the delegate, so the array is taken on the UI thread
            // just before it is appended.
            this.btnQuit.Invoke(new MethodInvoker(delegate {
                this.DataReceivedAction(args.BytesReceived);
            }));
        }

        /// <summary>
        /// A new selection only marks the port as changed. Printer and port objects are rebuilt
        /// lazily on the next click.
        /// </summary>
        private void PrinterListChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before the layout pass. If that pass throws, the next click
                // still rebuilds the printer and the port.
                this.portChanged = true;
                this.CheckButtonRightsByPrinterType();
            }
            catch (Exception exception)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, exception);
            }
        }

        /// <summary>
        /// Places buttons in two columns, and each tab has its own running index. The row is
        /// index/2 and the column is index%2. With top 10, row height 46 and columns at 27 and 240:
        /// index 0 goes to (27, 10), index 1 to (240, 10), index 2 to (27, 56), and index 5 to
        /// (240, 102).
        /// </summary>
        private void SetBtnPosi(Button btnTemp, bool IsTestBtn)
        {
            if (IsTestBtn)
            {
                // Both branches compute the same Top from the row. Only Left differs, chosen by
                // whether the index is even or odd.
                if ((this.intBtnTestIdx % 2) == 0)
                {
                    btnTemp.Top = this.intTop + ((this.intBtnTestIdx / 2) * this.intBtnHight);
                    btnTemp.Left = this.intLeft;
                }
                else
                {
                    btnTemp.Top = this.intTop + ((this.intBtnTestIdx / 2) * this.intBtnHight);
                    btnTemp.Left = this.intTwoLeft;
                }
                this.intBtnTestIdx++;
            }
            else
            {
                // The settings tab uses the same arithmetic with its own counter, so the two grids
                // are independent. For example, settings index 3 goes to row 1 and the second
                // column, which is (240, 56).
                if ((this.intBtnSettingIdx % 2) == 0)
                {
                    btnTemp.Top = this.intTop + ((this.intBtnSettingIdx / 2) * this.intBtnHight);
                    btnTemp.Left = this.intLeft;
                }
                else
                {
                    btnTemp.Top = this.intTop + ((this.intBtnSettingIdx / 2) * this.intBtnHight);
                    btnTemp.Left = this.intTwoLeft;
                }
                this.intBtnSettingIdx++;
            }
        }

        /// <summary>
        /// Builds a new port from the currently selected settings and subscribes to its Error
        /// event. It is the only place portChanged is cleared, so every port-based test calls it
        /// whenever the selection changed.
        /// </summary>
        private void SetCurrentPort()
        {
            // Port settings are read fresh from the list control, so the new port matches the
            // current selection.
            IPortSettings portSettings = this.ucPrinterListWithConfigure1.GetCurrentPortSettings();
            // The previous port object is replaced here. do_Click's finally block closed it at the
            // end of the click that last used it.
            this.currentPort = BRITETO.EntLib.Ports.PortUtility.CreatePortObjectFromPortSettins(portSettings);
            // The receive buffer starts empty for each new port, so bytes from the old port are
            // not mixed in.
            this.dataReceived = null;
            this.currentPort.Error += new EventHandler(this.port_ErrorReceived);
            this.portChanged = false;
        }

        /// <summary>
        /// Rebuilds the printer from the selected type and port settings, then runs the visibility
        /// and layout pass again, since the model may have changed.
        /// </summary>
        private void SetCurrentPrinter()
        {
            // A fresh printer object is built on every call, so any state held by the previous
            // instance is not carried over.
            this.printer = PrinterUtility.CreatePrinterObject(this.ucPrinterListWithConfigure1.GetCurrentPrinterType());
            // Port settings are applied right after construction, before any call that opens the
            // port.
            this.printer.SetPortsettings(this.ucPrinterListWithConfigure1.GetCurrentPortSettings());
            // Published through constFrmLocalization.gPrinter, so other code that reads that field
            // sees the newest printer.
            constFrmLocalization.gPrinter = this.printer;
            this.CheckButtonRightsByPrinterType();
        }

        private void SetButtonStatus(bool enabled)
        {
            this.tabControl1.Enabled = enabled;
        }

        /// <summary>
        /// These strings are cached in fields, not read live, so this has to run again after every
        /// culture change.
        /// </summary>
        private void setResouresPrinter()
        {
            this.choicePrinter = MyResources.choicePrinter;
            this.choiceCom = MyResources.choiceCom;
            this.communicate = MyResources.communicate;
        }

        /// <summary>
        /// Moves buttons relative to other buttons' current coordinates, so it depends on those
        /// buttons already being placed. The offset of 46 equals one grid row. For example, the
        /// Technical DT branch puts Ethernet two rows under code table: its Top plus 92.
        /// </summary>
        private void SetFunctionVisible()
        {
            // Same comma-terminated model key as in CheckButtonRightsByPrinterType.
            this.strPrinterName = this.ucPrinterListWithConfigure1.lstPrinter.Text.Split(new char[] { '|' })[0].Trim() + ",";
            // -Factory and -RAD share one branch, -Technical has its own, and every other program
            // type falls to the last branch.
            if ((Program.ProgramType == Program.FACTORY) || (Program.ProgramType == Program.RAD))
            {
                // These three are made visible with no model check, unlike in the list-based
                // visibility pass.
                this.ButtonIDSN.Visible = true;
                this.btnHardwareInfo.Visible = true;
                this.btnSetingAD.Visible = true;
                if (GlobalConst.IsbtnSetPaperWidth.IndexOf(this.strPrinterName) != -1)
                {
                    this.btnSetPaperWidth.Visible = true;
                    // DT- models take the font download column and the Ethernet button's row.
                    // Other listed models keep their Top and take the image management column.
                    if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("DT-") != -1)
                    {
                        this.btnSetPaperWidth.Left = this.btnFontDownload.Left;
                        this.btnSetPaperWidth.Top = this.btnEthernetSetting.Top;
                    }
                    else
                    {
                        this.btnSetPaperWidth.Left = this.btnManageImage.Left;
                    }
                }
                else
                {
                    this.btnSetPaperWidth.Visible = false;
                }
                if (GlobalConst.IsbtnDIPSetting.IndexOf((this.strPrinterName + ",")) != -1)
                {
                    this.btnDIPSetting.Visible = true;
                }
                else
                {
                    this.btnDIPSetting.Visible = false;
                }
                if (((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("LPQ") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("L-") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("LP58B") != -1))
                {
                    this.btnParameterSetting.Left = this.btnRFID.Left;
                    this.btnParameterSetting.Top = this.btnRFID.Top;
                }
                if ((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPT8") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M-8") != -1))
                {
                    this.btnParameterSetting.Left = this.btnFontDownload.Left;
                    this.btnParameterSetting.Top = this.btnRFID.Top;
                }
                else
                {
                    this.btnParameterSetting.Left = this.btnManageImage.Left;
                    this.btnParameterSetting.Top = this.btnRFID.Top;
                }
                // This block runs after the moves above, so for these models it decides the final
                // position: one row under hardware info. For example, a hardware info Top of 56
                // puts the parameter button at 102.
                if (((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX 58") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A(ETH)") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS58A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G58") != -1))
                {
                    this.btnParameterSetting.Left = this.btnManageImage.Left;
                    this.btnParameterSetting.Top = this.btnHardwareInfo.Top + this.intBtnHight;
                }
            }
            else if (Program.ProgramType == Program.TECHNICAL)
            {
                // x and y are captured on entry, so the later moves in this branch use the font
                // download column and the hardware info row as they stood before any button moved.
                int x = this.btnFontDownload.Left;
                int y = this.btnHardwareInfo.Top;
                this.btnHardwareInfo.Visible = true;
                this.btnSetingAD.Visible = true;
                this.btnDIPSetting.Visible = false;
                if (GlobalConst.IsbtnParameterSetting.IndexOf(this.strPrinterName) != -1)
                {
                    this.btnParameterSetting.Left = x;
                    this.btnParameterSetting.Top = y;
                }
                if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("ELGIN") != -1)
                {
                    this.btnLabelStyleSetting.Left = x;
                    this.btnLabelStyleSetting.Top = y;
                }
                if ((((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("DT") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("TP80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX80X") != -1)))
                {
                    this.btnSellPrint.Left = x;
                    this.btnSellPrint.Top = y;
                    this.btnEthernetSetting.Left = this.btnManageImage.Left;
                    // Two row offsets: 46 + 46 = 92 px below the code table button.
                    this.btnEthernetSetting.Top = (this.btnCodeTableSetting.Top + this.intBtnHight) + this.intBtnHight;
                }
                if (((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX 58") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A(ETH)") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS58A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G58") != -1))
                {
                    this.btnParameterSetting.Left = x;
                    this.btnParameterSetting.Top = y;
                }
                if (GlobalConst.IsbtnSetPaperWidth.IndexOf(this.strPrinterName) != -1)
                {
                    this.btnSetPaperWidth.Visible = true;
                    if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("DT-") != -1)
                    {
                        this.btnSetPaperWidth.Left = this.btnFontDownload.Left;
                        this.btnSetPaperWidth.Top = this.btnEthernetSetting.Top;
                    }
                    else
                    {
                        // Non-DT models keep their Left and move to the hardware info row.
                        this.btnSetPaperWidth.Top = this.btnHardwareInfo.Top;
                    }
                }
                else
                {
                    this.btnSetPaperWidth.Visible = false;
                }
            }
            else
            {
                // Under this branch, DIP settings are hidden for every model.
                this.btnDIPSetting.Visible = false;
                int x = this.btnFontDownload.Left;
                // Here the anchor row is the code table button's row rather than the hardware info
                // row used for -Technical.
                int y = this.btnCodeTableSetting.Top;
                if (GlobalConst.IsbtnParameterSetting.IndexOf(this.strPrinterName) != -1)
                {
                    this.btnParameterSetting.Left = x;
                    this.btnParameterSetting.Top = y;
                }
                if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("ELGIN") != -1)
                {
                    this.btnLabelStyleSetting.Left = x;
                    this.btnLabelStyleSetting.Top = y;
                }
                if ((((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("DT") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("TP80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G80") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX80X") != -1)))
                {
                    this.btnSellPrint.Left = x;
                    this.btnSellPrint.Top = y;
                    this.btnEthernetSetting.Left = this.btnManageImage.Left;
                    // One row under code table here, compared with two rows in the -Technical
                    // branch. A code table Top of 56 gives 102 here and 148 there.
                    this.btnEthernetSetting.Top = this.btnCodeTableSetting.Top + this.intBtnHight;
                }
                if ((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPT8") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("M-8") != -1))
                {
                    // MPT8 and M-8 models put RFID exactly where the hardware info button sits.
                    this.btnRFID.Left = this.btnHardwareInfo.Left;
                    this.btnRFID.Top = this.btnHardwareInfo.Top;
                }
                if (((((this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MAX 58") != -1) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A(ETH)") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("PPTII-A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("POS58A") != -1)) || (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("MPRINT G58") != -1))
                {
                    this.btnParameterSetting.Left = this.btnDownloadImageFMode.Left;
                    this.btnParameterSetting.Top = this.btnCodeTableSetting.Top;
                }
                if (GlobalConst.IsbtnSetPaperWidth.IndexOf(this.strPrinterName) != -1)
                {
                    this.btnSetPaperWidth.Visible = true;
                    if (this.ucPrinterListWithConfigure1.lstPrinter.Text.IndexOf("DT-") != -1)
                    {
                        this.btnSetPaperWidth.Left = this.btnFontDownload.Left;
                        this.btnSetPaperWidth.Top = this.btnEthernetSetting.Top;
                    }
                    else
                    {
                        // Non-DT models take the AD button's row and keep their Left.
                        this.btnSetPaperWidth.Top = this.btnSetingAD.Top;
                    }
                }
                else
                {
                    this.btnSetPaperWidth.Visible = false;
                }
            }
        }

        /// <summary>
        /// Moves the port error onto the UI thread, the same way received data is handled.
        /// </summary>
        private void port_ErrorReceived(object sender, EventArgs e)
        {
            // Invoke blocks the thread raising the event until portErrorAction returns. Like the
            // data path, it needs btnQuit's window handle.
            this.btnQuit.Invoke(new MethodInvoker(delegate {
                this.portErrorAction(e);
            }));
        }

        /// <summary>
        /// The message is the cached communicate text plus e.ToString(). For a plain EventArgs,
        /// that gives the type name "System.EventArgs". ExceptionAction.Throw is passed to the
        /// provider.
        /// </summary>
        private void portErrorAction(EventArgs e)
        {
            // A new Exception that has never been thrown is wrapped, so it carries no stack trace.
            // The message text is the only detail about the port error.
            CurrentProvider.ExceptionHandler.ProcessException(this, new ExceptionData(new Exception(), this.communicate + e.ToString(), ExceptionAction.Throw));
        }

        private void SpaishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentCulture("es-VE");
        }

        private void PortugueseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentCulture("pt-BR");
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opened non-modally, so several About windows can be open at once.
            new FormPrinterTestAbout().Show();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer disposal. The printer and port objects are not part of components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every tab button is wired to do_Click, and only Quit and FWUpdate have their own
        /// handlers. FWUpdate is added to the form, not to tabControl1, so disabling the tabs
        /// leaves it enabled.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFunctionTest));
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnPrinterStatus = new System.Windows.Forms.Button();
            this.btnMonyBoxTest = new System.Windows.Forms.Button();
            this.btnComplexTest = new System.Windows.Forms.Button();
            this.btnBlockPrint = new System.Windows.Forms.Button();
            this.btnBarcodeTest = new System.Windows.Forms.Button();
            this.btnCodePageTest = new System.Windows.Forms.Button();
            this.btnCutPaper10Times = new System.Windows.Forms.Button();
            this.btnCharacterTest = new System.Windows.Forms.Button();
            this.btnPrintConfigInfo = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.choiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PortugueseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SpaishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpDocumentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnPrintText = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.button1 = new System.Windows.Forms.Button();
            this.btnUSBSetting = new System.Windows.Forms.Button();
            this.btnDownloadWebPage = new System.Windows.Forms.Button();
            this.btnMaintenanceCounter = new System.Windows.Forms.Button();
            this.btnCLSLearnFlag = new System.Windows.Forms.Button();
            this.btnEthernetSetting = new System.Windows.Forms.Button();
            this.btnHardwareInfo = new System.Windows.Forms.Button();
            this.ButtonIDSN = new System.Windows.Forms.Button();
            this.btnFontDownload = new System.Windows.Forms.Button();
            this.btnDownloadImageFMode = new System.Windows.Forms.Button();
            this.btnCodeTableSetting = new System.Windows.Forms.Button();
            this.btnSetingAD = new System.Windows.Forms.Button();
            this.btnManageImage = new System.Windows.Forms.Button();
            this.btnImgDownload = new System.Windows.Forms.Button();
            this.btnSellPrint = new System.Windows.Forms.Button();
            this.btnFactorySetting = new System.Windows.Forms.Button();
            this.btnSetPaperWidth = new System.Windows.Forms.Button();
            this.btnLabelStyleSetting = new System.Windows.Forms.Button();
            this.btnRFID = new System.Windows.Forms.Button();
            this.btnDIPSetting = new System.Windows.Forms.Button();
            this.btnParameterSetting = new System.Windows.Forms.Button();
            this.btnBlackMarkSetting = new System.Windows.Forms.Button();
            this.btnFWUpdate = new System.Windows.Forms.Button();
            this.ucPrinterListWithConfigure1 = new BRITETO.ControlsInfo.Res.ucPrinterListWithConfigure();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.UseVisualStyleBackColor = true;
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            resources.ApplyResources(this.btnPrinterStatus, "btnPrinterStatus");
            this.btnPrinterStatus.Name = "btnPrinterStatus";
            this.btnPrinterStatus.UseVisualStyleBackColor = true;
            this.btnPrinterStatus.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnMonyBoxTest, "btnMonyBoxTest");
            this.btnMonyBoxTest.Name = "btnMonyBoxTest";
            this.btnMonyBoxTest.UseVisualStyleBackColor = true;
            this.btnMonyBoxTest.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnComplexTest, "btnComplexTest");
            this.btnComplexTest.Name = "btnComplexTest";
            this.btnComplexTest.UseVisualStyleBackColor = true;
            this.btnComplexTest.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnBlockPrint, "btnBlockPrint");
            this.btnBlockPrint.Name = "btnBlockPrint";
            this.btnBlockPrint.UseVisualStyleBackColor = true;
            this.btnBlockPrint.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnBarcodeTest, "btnBarcodeTest");
            this.btnBarcodeTest.Name = "btnBarcodeTest";
            this.btnBarcodeTest.UseVisualStyleBackColor = true;
            this.btnBarcodeTest.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnCodePageTest, "btnCodePageTest");
            this.btnCodePageTest.Name = "btnCodePageTest";
            this.btnCodePageTest.UseVisualStyleBackColor = true;
            this.btnCodePageTest.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnCutPaper10Times, "btnCutPaper10Times");
            this.btnCutPaper10Times.Name = "btnCutPaper10Times";
            this.btnCutPaper10Times.UseVisualStyleBackColor = true;
            this.btnCutPaper10Times.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnCharacterTest, "btnCharacterTest");
            this.btnCharacterTest.Name = "btnCharacterTest";
            this.btnCharacterTest.UseVisualStyleBackColor = true;
            this.btnCharacterTest.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnPrintConfigInfo, "btnPrintConfigInfo");
            this.btnPrintConfigInfo.Name = "btnPrintConfigInfo";
            this.btnPrintConfigInfo.UseVisualStyleBackColor = true;
            this.btnPrintConfigInfo.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.choiceToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            resources.ApplyResources(this.choiceToolStripMenuItem, "choiceToolStripMenuItem");
            this.choiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.chineseToolStripMenuItem,
            this.PortugueseToolStripMenuItem,
            this.SpaishToolStripMenuItem});
            this.choiceToolStripMenuItem.Name = "choiceToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            resources.ApplyResources(this.chineseToolStripMenuItem, "chineseToolStripMenuItem");
            this.chineseToolStripMenuItem.Name = "chineseToolStripMenuItem";
            this.chineseToolStripMenuItem.Click += new System.EventHandler(this.chineseToolStripMenuItem_Click);
            resources.ApplyResources(this.PortugueseToolStripMenuItem, "PortugueseToolStripMenuItem");
            this.PortugueseToolStripMenuItem.Name = "PortugueseToolStripMenuItem";
            this.PortugueseToolStripMenuItem.Click += new System.EventHandler(this.PortugueseToolStripMenuItem_Click);
            resources.ApplyResources(this.SpaishToolStripMenuItem, "SpaishToolStripMenuItem");
            this.SpaishToolStripMenuItem.Name = "SpaishToolStripMenuItem";
            this.SpaishToolStripMenuItem.Click += new System.EventHandler(this.SpaishToolStripMenuItem_Click);
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpDocumentationToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpDocumentationToolStripMenuItem, "helpDocumentationToolStripMenuItem");
            this.helpDocumentationToolStripMenuItem.Name = "helpDocumentationToolStripMenuItem";
            this.helpDocumentationToolStripMenuItem.Click += new System.EventHandler(this.helpDocumentationToolStripMenuItem_Click);
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.btnPrintText);
            this.tabPage1.Controls.Add(this.btnPrintConfigInfo);
            this.tabPage1.Controls.Add(this.btnPrinterStatus);
            this.tabPage1.Controls.Add(this.btnCharacterTest);
            this.tabPage1.Controls.Add(this.btnCutPaper10Times);
            this.tabPage1.Controls.Add(this.btnMonyBoxTest);
            this.tabPage1.Controls.Add(this.btnCodePageTest);
            this.tabPage1.Controls.Add(this.btnBarcodeTest);
            this.tabPage1.Controls.Add(this.btnBlockPrint);
            this.tabPage1.Controls.Add(this.btnComplexTest);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.btnPrintText, "btnPrintText");
            this.btnPrintText.Name = "btnPrintText";
            this.btnPrintText.UseVisualStyleBackColor = true;
            this.btnPrintText.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.button1);
            this.tabPage2.Controls.Add(this.btnUSBSetting);
            this.tabPage2.Controls.Add(this.btnDownloadWebPage);
            this.tabPage2.Controls.Add(this.btnMaintenanceCounter);
            this.tabPage2.Controls.Add(this.btnCLSLearnFlag);
            this.tabPage2.Controls.Add(this.btnEthernetSetting);
            this.tabPage2.Controls.Add(this.btnHardwareInfo);
            this.tabPage2.Controls.Add(this.ButtonIDSN);
            this.tabPage2.Controls.Add(this.btnFontDownload);
            this.tabPage2.Controls.Add(this.btnDownloadImageFMode);
            this.tabPage2.Controls.Add(this.btnCodeTableSetting);
            this.tabPage2.Controls.Add(this.btnSetingAD);
            this.tabPage2.Controls.Add(this.btnManageImage);
            this.tabPage2.Controls.Add(this.btnImgDownload);
            this.tabPage2.Controls.Add(this.btnSellPrint);
            this.tabPage2.Controls.Add(this.btnFactorySetting);
            this.tabPage2.Controls.Add(this.btnSetPaperWidth);
            this.tabPage2.Controls.Add(this.btnLabelStyleSetting);
            this.tabPage2.Controls.Add(this.btnRFID);
            this.tabPage2.Controls.Add(this.btnDIPSetting);
            this.tabPage2.Controls.Add(this.btnParameterSetting);
            this.tabPage2.Controls.Add(this.btnBlackMarkSetting);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnUSBSetting, "btnUSBSetting");
            this.btnUSBSetting.Name = "btnUSBSetting";
            this.btnUSBSetting.UseVisualStyleBackColor = true;
            this.btnUSBSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnDownloadWebPage, "btnDownloadWebPage");
            this.btnDownloadWebPage.Name = "btnDownloadWebPage";
            this.btnDownloadWebPage.UseVisualStyleBackColor = true;
            this.btnDownloadWebPage.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnMaintenanceCounter, "btnMaintenanceCounter");
            this.btnMaintenanceCounter.Name = "btnMaintenanceCounter";
            this.btnMaintenanceCounter.UseVisualStyleBackColor = true;
            this.btnMaintenanceCounter.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnCLSLearnFlag, "btnCLSLearnFlag");
            this.btnCLSLearnFlag.Name = "btnCLSLearnFlag";
            this.btnCLSLearnFlag.UseVisualStyleBackColor = true;
            this.btnCLSLearnFlag.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnEthernetSetting, "btnEthernetSetting");
            this.btnEthernetSetting.Name = "btnEthernetSetting";
            this.btnEthernetSetting.UseVisualStyleBackColor = true;
            this.btnEthernetSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnHardwareInfo, "btnHardwareInfo");
            this.btnHardwareInfo.Name = "btnHardwareInfo";
            this.btnHardwareInfo.UseVisualStyleBackColor = true;
            this.btnHardwareInfo.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.ButtonIDSN, "ButtonIDSN");
            this.ButtonIDSN.Name = "ButtonIDSN";
            this.ButtonIDSN.UseVisualStyleBackColor = true;
            this.ButtonIDSN.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnFontDownload, "btnFontDownload");
            this.btnFontDownload.Name = "btnFontDownload";
            this.btnFontDownload.UseVisualStyleBackColor = true;
            this.btnFontDownload.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnDownloadImageFMode, "btnDownloadImageFMode");
            this.btnDownloadImageFMode.Name = "btnDownloadImageFMode";
            this.btnDownloadImageFMode.UseVisualStyleBackColor = true;
            this.btnDownloadImageFMode.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnCodeTableSetting, "btnCodeTableSetting");
            this.btnCodeTableSetting.Name = "btnCodeTableSetting";
            this.btnCodeTableSetting.UseVisualStyleBackColor = true;
            this.btnCodeTableSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnSetingAD, "btnSetingAD");
            this.btnSetingAD.Name = "btnSetingAD";
            this.btnSetingAD.UseVisualStyleBackColor = true;
            this.btnSetingAD.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnManageImage, "btnManageImage");
            this.btnManageImage.Name = "btnManageImage";
            this.btnManageImage.UseVisualStyleBackColor = true;
            this.btnManageImage.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnImgDownload, "btnImgDownload");
            this.btnImgDownload.Name = "btnImgDownload";
            this.btnImgDownload.UseVisualStyleBackColor = true;
            this.btnImgDownload.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnSellPrint, "btnSellPrint");
            this.btnSellPrint.Name = "btnSellPrint";
            this.btnSellPrint.UseVisualStyleBackColor = true;
            this.btnSellPrint.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnFactorySetting, "btnFactorySetting");
            this.btnFactorySetting.Name = "btnFactorySetting";
            this.btnFactorySetting.UseVisualStyleBackColor = true;
            this.btnFactorySetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnSetPaperWidth, "btnSetPaperWidth");
            this.btnSetPaperWidth.Name = "btnSetPaperWidth";
            this.btnSetPaperWidth.UseVisualStyleBackColor = true;
            this.btnSetPaperWidth.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnLabelStyleSetting, "btnLabelStyleSetting");
            this.btnLabelStyleSetting.Name = "btnLabelStyleSetting";
            this.btnLabelStyleSetting.UseVisualStyleBackColor = true;
            this.btnLabelStyleSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnRFID, "btnRFID");
            this.btnRFID.Name = "btnRFID";
            this.btnRFID.UseVisualStyleBackColor = true;
            this.btnRFID.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnDIPSetting, "btnDIPSetting");
            this.btnDIPSetting.Name = "btnDIPSetting";
            this.btnDIPSetting.UseVisualStyleBackColor = true;
            this.btnDIPSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnParameterSetting, "btnParameterSetting");
            this.btnParameterSetting.Name = "btnParameterSetting";
            this.btnParameterSetting.UseVisualStyleBackColor = true;
            this.btnParameterSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnBlackMarkSetting, "btnBlackMarkSetting");
            this.btnBlackMarkSetting.Name = "btnBlackMarkSetting";
            this.btnBlackMarkSetting.UseVisualStyleBackColor = true;
            this.btnBlackMarkSetting.Click += new System.EventHandler(this.do_Click);
            resources.ApplyResources(this.btnFWUpdate, "btnFWUpdate");
            this.btnFWUpdate.Name = "btnFWUpdate";
            this.btnFWUpdate.UseVisualStyleBackColor = true;
            this.btnFWUpdate.Click += new System.EventHandler(this.btnFWUpdate_Click);
            resources.ApplyResources(this.ucPrinterListWithConfigure1, "ucPrinterListWithConfigure1");
            this.ucPrinterListWithConfigure1.Name = "ucPrinterListWithConfigure1";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnFWUpdate);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ucPrinterListWithConfigure1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.btnQuit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFunctionTest";
            this.Load += new System.EventHandler(this.FormFunctionTest_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
