/*
 * Standard adds nothing to BasePrinter and is the class PrinterUtility returns for unlisted
 * models.
 */
namespace BRITETO.Printer.Core
{
    /// <summary>OEM厂商</summary>
    public enum OemCompany
    {
        DorbeRix
    }

    /// <summary>标准打印机: 没有专门类的型号都用它</summary>
    public class Standard : BasePrinter
    {
        /// <summary>当前程序的OEM厂商</summary>
        public static OemCompany company;
    }
}
