namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Sets how the printer shows itself on USB: as a printer class device or as a virtual COM
    /// port (DC2 function 'u', values 0, 1). The dialog itself is FormDC2Choice.
    /// </summary>
    public class FormUSBSetting : FormDC2Choice
    {
        public FormUSBSetting() : base(0x75, new byte[] { 0, 1 })
        {
        }
    }
}
