namespace BRITETO.Printer.Ports
{
    /// <summary>从<see cref="BRITETO.EntLib.Ports.SerialPortObject"/>派生出来的串口连接类</summary>
    public class SerialPort : EntLib.Ports.SerialPortObject
    {
        #region 构造函数

        /// <summary>初始化一个串口类<see cref="BRITETO.Printer.Ports.SerialPort"/>的实例</summary>
        public SerialPort()
            : base()
        {
        }

        #endregion
    }
}
