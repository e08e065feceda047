/*
 * Adapts System.IO.Ports.SerialPort to IPort. The settings supply the port name and baud rate,
 * SerialPort's ErrorReceived is forwarded as Error, and ReadData imitates IOPort's timed read by
 * changing the read timeout.
 */
using System;

namespace BRITETO.EntLib.Ports
{
    /// <summary>
    /// COM串口类对象, 基于System.IO.Ports.SerialPort
    /// </summary>
    public class SerialPortObject : IPort
    {
        protected System.IO.Ports.SerialPort port = new System.IO.Ports.SerialPort();

        public SerialPortObject()
        {
            this.port.ErrorReceived += delegate { if (Error != null) Error(this, EventArgs.Empty); };
        }

        public SerialPortObject(SerialPortSettings settings) : this()
        {
            this.port.PortName = settings.PortName;
            // All other line settings keep SerialPort's defaults.
            this.port.BaudRate = settings.BaudRate;
        }

        public string PortType
        {
            get { return "COM"; }
        }

        public bool SupportBidi
        {
            get { return true; }
        }

        public bool IsOpen
        {
            get { return this.port.IsOpen; }
        }

        public bool ReceiveDataAsync { get; set; }

        public event EventHandler Error;

        public void OpenPort()
        {
            if (!this.port.IsOpen)
            {
                this.port.Open();
            }
        }

        public void ClosePort()
        {
            if (this.port.IsOpen)
            {
                this.port.Close();
            }
        }

        /// <summary>和IOPort.Read一样: 有限等待, 返回读到的字节数</summary>
        public int ReadData(byte[] buffer, int offset, int count)
        {
            int got = 0;
            try
            {
                // The first Read may block for 500 ms; once any byte arrives the timeout drops to
                // 50 ms. Example: count is 4 and two bytes arrive followed by silence, so the
                // second Read times out after 50 ms and 2 is returned. A timeout before any byte
                // returns 0. Other exceptions, such as those from a closed port, are not caught.
                this.port.ReadTimeout = IOPort.ReadTimeout;
                while (got < count)
                {
                    got += this.port.Read(buffer, offset + got, count - got);
                    this.port.ReadTimeout = IOPort.QuietTime;
                }
            }
            catch (TimeoutException)
            {
            }
            return got;
        }

        public void WriteData(byte[] buffer, int offset, int count)
        {
            this.port.Write(buffer, offset, count);
        }
    }
}
