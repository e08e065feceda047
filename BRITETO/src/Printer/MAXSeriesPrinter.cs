using BRITETO.Printer.Core;

namespace BRITETO.Printer
{
    /// <summary>此类支持MAX系列的打印机;MAX80I,MAX80II,MAX80III</summary>
    public class MAXSeriesPrinter : Standard
    {
        #region 有效的打印机列表
        // 有关有效的MAX系列的打印机如下所列：
        internal static readonly string[] SupportPrinterList = 
        {
            "MAX80III",
            "MAX80I",
            "MAX80II"
        };
        #endregion 
    }
}
