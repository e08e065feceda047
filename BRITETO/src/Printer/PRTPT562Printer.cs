/*
 * Declares two Standard-derived printer classes, each with an internal static SupportPrinterList
 * whose only entry is "PT1561".
 */
using BRITETO.Printer.Core;

namespace BRITETO.Printer
{
    /// <summary>此类支持PT562系列的打印机</summary>
    public class PRTPT562Printer : Standard
    {
        #region 有效的打印机列表
        // 有关有效的打印机如下所列：
        internal static readonly string[] SupportPrinterList = 
        {
            "PT1561",
        };
        #endregion 
    }

    /// <summary>
    /// Its SupportPrinterList holds the same single entry as PRTPT562Printer's.
    /// </summary>
    public class PRTTESTWIDGET : Standard
    {
        #region 有效的打印机列表
        // 有关有效的打印机如下所列：
        internal static readonly string[] SupportPrinterList =
        {
            "PT1561",
        };
        #endregion 
    }
}
