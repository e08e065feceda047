/*
 * Queries a connected printer for its status and shows the result as lines of text in the form's
 * text box. SetPrinter hands in the printer and opens its port if needed. The Load event runs the
 * same refresh as the refresh button, so SetPrinter must be called before the form is shown. A
 * refresh clears the box and, depending on WhichProtocol, runs either three single-byte
 * query/reply exchanges (paper, offline, error) or one raw three-byte query. Each reply byte is
 * tested bit by bit against the comBine masks, and each set bit appends one message from
 * MyResources.
 */
using System;
using System.Windows.Forms;

namespace BRITETO.Printer.FunctionTest
{
    public partial class FormPrinterStatus : Form
    {
        /// <summary>
        /// Bit masks by index: index i equals 128 &gt;&gt; i, so comBine[1] is 64, comBine[2] is
        /// 32, comBine[4] is 8 and comBine[5] is 4.
        /// </summary>
        private byte[] comBine = new byte[8] { 
            128, 
            64, 
            32, 
            16, 
            8, 
            4, 
            2, 
            1 };

        private const int ESC_PROTOCOL = 0;
        private const int TSC_PROTOCOL = 1;
        private const int STAR_PROTOCOL = 2;
        /// <summary>
        /// Public and TSC_PROTOCOL by default, so the raw query runs unless a caller sets 0 or 2
        /// before a refresh.
        /// </summary>
        public int WhichProtocol = TSC_PROTOCOL;
        /// <summary>
        /// Kept as a field and reused on every paper query; each read overwrites its one byte.
        /// </summary>
        private byte[] readPaperStatus = new byte[1];
        BasePrinter printer;
        /// <summary>
        /// Static, so the flag is shared by every instance of this form, not held per form.
        /// </summary>
        private static bool thisOpened = false;
        private bool paperAdquate;
        private bool paperNotPresent;
        private bool paperNearEnd;

        public FormPrinterStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the previous printer's port only if this form opened it, then opens the new
        /// printer's port only if it is closed. A port that was already open is left open and not
        /// marked as opened here.
        /// </summary>
        public void SetPrinter( BasePrinter print )
        {
            if (printer != null && thisOpened && printer.IsPortOpen)
            {
                printer.ClosePort();
                thisOpened = false;
            }
            printer = print;
            if (!printer.IsPortOpen)
            {
                printer.OpenPort();
                thisOpened = true;
            }
        }

        private void btnFreshPrinterStatus_Click(object sender, EventArgs e)
        {
            // Cleared first because every query below only appends to the text.
            txtBoxPrinterStatus.Text = "";
            // The ESC and STAR branches run the same three queries in the same order; any other
            // value takes the TSC path.
            if (ESC_PROTOCOL == WhichProtocol)
            {
                selectPrinterStatusInfo();
                printerStatusAndIfOffline();
                PrinterErrorStatus();
            }
            else if (STAR_PROTOCOL == WhichProtocol)
            {
                selectPrinterStatusInfo();
                printerStatusAndIfOffline();
                PrinterErrorStatus();
            }
            else
            {
                PrinterTSCStatus();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes the port whether or not this form opened it.
            printer.ClosePort();
            this.Close();
        }

        private void printerStatusAndIfOffline()
        {
            bool printerIsOffline = false;
            printer.SendSimpleCommand(Command.PRINTER_STATUS_AND_IF_OFFLINE);
            byte[] returnChars1 = new byte[1];
            printer.ReadData(ref returnChars1, 0, returnChars1.Length);
            // Offline is bit value 8. The follow-up query is sent only when this bit is set, so an
            // online printer adds no text here.
            printerIsOffline = (returnChars1[0] & comBine[4]) > 0;
            if (printerIsOffline)
            {
                bool coverIsOpen = false;
                bool noPaper = false;
                bool printerError = false;
                byte[] returnChars2 = new byte[1];
                txtBoxPrinterStatus.Text += MyResources.printerIsOffline + "\r\n";

                printer.SendSimpleCommand(Command.PRINTER_OFFLINE_CASE);
                printer.ReadData(ref returnChars2, 0, returnChars2.Length);
                coverIsOpen = (returnChars2[0] & comBine[5]) > 0;
                if (coverIsOpen)
                {
                    txtBoxPrinterStatus.Text += MyResources.coverIsOpen + "\r\n";
                }
                // noPaper is reused: bit 8 adds the feed-button message and bit 32 then adds the
                // no-paper message, and either, both or neither may appear.
                noPaper = (returnChars2[0] & comBine[4]) > 0;
                if (noPaper)
                {
                    txtBoxPrinterStatus.Text += MyResources.pressedFeedButton + "\r\n";
                }
                noPaper = (returnChars2[0] & comBine[2]) > 0;
                if (noPaper)
                {
                    txtBoxPrinterStatus.Text += MyResources.noPaper + "\r\n";
                }
                printerError = (returnChars2[0] & comBine[1]) > 0;
                if (printerError)
                {
                    txtBoxPrinterStatus.Text += MyResources.printerError + "\r\n";
                }
                
            }
        }

        /// <summary>
        /// One query whose reply byte maps bits 8, 32 and 64 to three independent error messages. A
        /// zero byte adds nothing.
        /// </summary>
        private void PrinterErrorStatus()
        {
            bool cutterError = false;
            bool unRecoverableError = false;
            bool automaticallyRecoverableError = false;
            byte[] returnChars = new byte[1];
            printer.SendSimpleCommand(Command.PRINTER_ERROR_STATUS);
            printer.ReadData(ref returnChars, 0, returnChars.Length);
            cutterError = (returnChars[0] & comBine[4]) > 0;
            if (cutterError)
            {
                txtBoxPrinterStatus.Text += MyResources.cutterError + "\r\n";
            }
            unRecoverableError = (returnChars[0] & comBine[2]) > 0;
            if (unRecoverableError)
            {
                txtBoxPrinterStatus.Text += MyResources.unRecoverableError + "\r\n";
            }
            automaticallyRecoverableError = (returnChars[0] & comBine[1]) > 0;
            if (automaticallyRecoverableError)
            {
                txtBoxPrinterStatus.Text += MyResources.automaticallyRecoverableError + "\r\n";
            }
        }

        private void selectPrinterStatusInfo()
        {
            printer.SendSimpleCommand(Command.SELECT_PRINTER_STATUS_INFO);
            printer.ReadData(ref readPaperStatus, 0, readPaperStatus.Length);
            // Near-end is bit 8 and no-paper is bit 64. For example, a reply of 72 sets both, so
            // only the no-paper line is written and the near-end line is suppressed.
            paperNearEnd = (readPaperStatus[0] & comBine[4]) > 0;
            paperNotPresent = (readPaperStatus[0] & comBine[1]) > 0;
            if (paperNotPresent)
            {
                txtBoxPrinterStatus.Text += "\r\n" + MyResources.noPaper + "\r\n";
            }
            // Exactly one of the no-paper and has-paper lines is always written.
            if (!paperNotPresent)
            {
                txtBoxPrinterStatus.Text += "\r\n" + MyResources.hasPaper + "\r\n";
            }
            if (paperNearEnd && (!paperNotPresent))
            {
                txtBoxPrinterStatus.Text += "\r\n" + MyResources.paperNearEnd + "\r\n";
            }
        }

        /// <summary>
        /// Fills the box as soon as the form opens, through the same handler as the refresh button.
        /// </summary>
        private void FormPrinterStatus_Load(object sender, EventArgs e)
        {
            btnFreshPrinterStatus_Click(sender, e);
        }

        private void PrinterTSCStatus()
        {
            bool printerIsNormal = false;
            bool noPaper = false;
            bool coverIsOpen = false;
            byte[] command = new byte[] {
                27, 
                33, 
                63 };
            byte[] returnChars = new byte[1];
            
            printer.WriteData(command, command.Length);
            printer.ReadData(ref returnChars, 0, returnChars.Length);
            // Cover open is bit 64 and no paper is bit 4. A reply of 68 adds both messages. A
            // reply of 0 adds only the normal message.
            coverIsOpen = (returnChars[0] & comBine[1]) > 0;
            if (coverIsOpen)
            {
                txtBoxPrinterStatus.Text += MyResources.coverIsOpen + "\r\n";
            }
            noPaper = (returnChars[0] & comBine[5]) > 0;
            if (noPaper)
            {
                txtBoxPrinterStatus.Text += MyResources.noPaper + "\r\n";
            }
            printerIsNormal = returnChars[0] == 0;
            if (printerIsNormal)
            {
                txtBoxPrinterStatus.Text += MyResources.IsNormal + "\r\n";
            }
        }
    }
}
