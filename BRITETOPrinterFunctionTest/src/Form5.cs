namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// The DT-230 service dialog: FormSetingAD (AD/ADF, boot language, cut beep) with its .resx,
    /// handed the printer. A port that can't read counts as LPT, as for the AD button.
    /// </summary>
    public class Form5 : FormSetingAD
    {
        public Form5(BasePrinter printer)
        {
            this.SetPrinter(printer, !printer.SupportBidi);
        }
    }
}
