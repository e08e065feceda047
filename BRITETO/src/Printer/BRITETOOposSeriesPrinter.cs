using BRITETO.Printer.Core;

namespace BRITETO.Printer
{
    /// <summary>此类支持TP806系列的打印机</summary>
    public class BRITETOOposSeriesPrinter : Standard
    {
        #region 有效的打印机列表
        /// <summary>有关有效的OPOS系列打印机如下所列</summary>
        internal static readonly string[] SupportPrinterList = 
        {
            "TP806"
        };
        #endregion 
    }
}
