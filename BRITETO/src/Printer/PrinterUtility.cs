/*
 * Maps a model name to a printer object by looking the name up in each series' SupportPrinterList.
 */
using System;
using BRITETO.Printer.Core;

namespace BRITETO.Printer
{
    public static class PrinterUtility
    {
        /// <summary>返回SupportPrinterList中有这个型号的系列打印机, 否则返回Standard</summary>
        public static BasePrinter CreatePrinterObject(string printerType)
        {
            // The checks run in this order and the first list with an exact, case-sensitive match
            // wins, so a model in two lists gets the earlier class. No match gives Standard.
            if (Array.IndexOf(DTSeriesPrinter.SupportPrinterList, printerType) != -1) return new DTSeriesPrinter();
            if (Array.IndexOf(MAXSeriesPrinter.SupportPrinterList, printerType) != -1) return new MAXSeriesPrinter();
            if (Array.IndexOf(BRITETOOposSeriesPrinter.SupportPrinterList, printerType) != -1) return new BRITETOOposSeriesPrinter();
            if (Array.IndexOf(PRTPT562Printer.SupportPrinterList, printerType) != -1) return new PRTPT562Printer();
            if (Array.IndexOf(PRTTESTWIDGET.SupportPrinterList, printerType) != -1) return new PRTTESTWIDGET();
            return new Standard();
        }
    }
}
