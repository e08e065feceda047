namespace BRITETO.Printer.FunctionTest
{
    /// <summary>窗体共用的数据</summary>
    public static class constFrmLocalization
    {
        /// <summary>当前打印机, FormFunctionTest创建打印机时设置</summary>
        public static BasePrinter gPrinter;
    }
}
