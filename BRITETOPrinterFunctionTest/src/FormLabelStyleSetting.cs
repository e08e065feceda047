namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Sets the paper the printer expects: receipt paper, label (gap) paper or black-mark paper
    /// (DC2 function 'l', values 0, 1, 2). The dialog itself is FormDC2Choice.
    /// </summary>
    public class FormLabelStyleSetting : FormDC2Choice
    {
        public FormLabelStyleSetting() : base(0x6c, new byte[] { 0, 1, 2 })
        {
        }
    }
}
