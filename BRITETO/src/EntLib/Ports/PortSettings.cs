/*
 * Holds the settings for each kind of port, and PortUtility turns settings into a port object
 * according to their runtime type.
 */
namespace BRITETO.EntLib.Ports
{
    /// <summary>LPT并口设置</summary>
    public class ParallelPortSettings : IPortSettings
    {
        public string PortType { get { return "LPT"; } }
        public string PortName { get; set; }

        /// <summary>返回要打开的设备名</summary>
        public string GenConfigureString()
        {
            return PortName;
        }
    }

    /// <summary>COM串口设置</summary>
    public class SerialPortSettings : IPortSettings
    {
        public string PortType { get { return "COM"; } }
        public string PortName { get; set; }
        public int BaudRate { get; set; }
    }

    public static class PortUtility
    {
        /// <summary>按端口设置创建端口对象</summary>
        public static IPort CreatePortObjectFromPortSettins(IPortSettings settings)
        {
            // Anything that is not ParallelPortSettings is cast to SerialPortSettings. Another
            // IPortSettings type throws InvalidCastException, and null passes the cast but fails
            // when SerialPortObject reads PortName.
            if (settings is ParallelPortSettings)
            {
                return new ParallelPortObject((ParallelPortSettings)settings);
            }
            return new SerialPortObject((SerialPortSettings)settings);
        }
    }
}
