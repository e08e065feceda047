using BRITETO.Printer.Core;

namespace BRITETO.Printer
{
    /// <summary>此类支持DT系列的打印机;DT210,DT230</summary>
    public class DTSeriesPrinter : Standard
    {
        #region 有效的打印机列表
        // 有关有效的DT系列打印机如下所列：
        internal static readonly string[] SupportPrinterList = 
        {
            "DT-230",
            "DT-210",
        };
        #endregion 
    }
}
