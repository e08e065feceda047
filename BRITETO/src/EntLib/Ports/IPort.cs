/*
 * Declares the contract shared by serial and parallel port objects, the settings that choose
 * between them, and event data for received bytes.
 */
using System;

namespace BRITETO.EntLib.Ports
{
    /// <summary>
    /// 端口接口: 串口(COM)和并口(LPT)的共同操作
    /// </summary>
    public interface IPort
    {
        /// <summary>端口类型, "COM" 或 "LPT"</summary>
        string PortType { get; }
        /// <summary>是否支持双向传输(能否从打印机读数据)</summary>
        bool SupportBidi { get; }
        bool IsOpen { get; }
        /// <summary>
        /// In SerialPortObject and BasePort this is a plain stored flag; their read methods do not
        /// consult it.
        /// </summary>
        bool ReceiveDataAsync { get; set; }
        event EventHandler Error;
        void OpenPort();
        void ClosePort();
        /// <summary>等待有限的时间, 返回读到的字节数(没有数据时为0)</summary>
        int ReadData(byte[] buffer, int offset, int count);
        void WriteData(byte[] buffer, int offset, int count);
    }

    /// <summary>端口设置</summary>
    public interface IPortSettings
    {
        string PortType { get; }
        /// <summary>端口名, 如 COM1、LPT1, 或设备路径</summary>
        string PortName { get; }
    }

    /// <summary>收到数据的事件参数</summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public byte[] BytesReceived { get; set; }
    }
}
