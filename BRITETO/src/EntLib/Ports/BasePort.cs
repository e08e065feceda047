/*
 * Gives access to devices as files. IOPort opens a device name or path as a FileStream, and
 * BasePort passes its open, close, read and write calls straight through to one IOPort. On Unix,
 * reads are timed with the libc poll call on the stream's descriptor; on other platforms a read is
 * a single plain stream read.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace BRITETO.EntLib.Ports
{
    /// <summary>
    /// 以IOPort为底层的端口基类
    /// </summary>
    public class BasePort
    {
        protected IOPort port;
        protected IPortSettings settings;

        public BasePort(IOPort port, IPortSettings settings)
        {
            this.port = port;
            this.settings = settings;
        }

        public bool IsOpen
        {
            get { return this.port.IsOpen; }
        }

        public bool ReceiveDataAsync { get; set; }

#pragma warning disable 67 // 文件流没有错误事件; 为IPort保留
        public event EventHandler Error;
#pragma warning restore 67

        public void OpenPort()
        {
            this.port.OpenPort();
        }

        public void ClosePort()
        {
            this.port.ClosePort();
        }

        public int ReadData(byte[] buffer, int offset, int count)
        {
            return this.port.Read(buffer, offset, count);
        }

        public void WriteData(byte[] buffer, int offset, int count)
        {
            this.port.Write(buffer, offset, count);
        }
    }

    /// <summary>
    /// 把设备(如LPT1或设备路径)作为文件流打开
    /// </summary>
    public class IOPort
    {
        /// <summary>等待第一个字节的时间(毫秒)</summary>
        public const int ReadTimeout = 500;
        /// <summary>收到数据后, 这么久没有新数据就算读完(毫秒)</summary>
        public const int QuietTime = 50;

        private readonly string device;
        private FileStream stream;

        public IOPort(string device)
        {
            this.device = device;
        }

        public bool IsOpen
        {
            get { return this.stream != null; }
        }

        /// <summary>设备能否以读写方式打开</summary>
        public bool IsReadSupport
        {
            get
            {
                if (this.stream != null)
                {
                    return this.stream.CanRead;
                }
                try
                {
                    // Opens and closes the device once just to learn whether read-write opening
                    // succeeds; any exception gives false.
                    new FileStream(this.device, FileMode.Open, FileAccess.ReadWrite).Dispose();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void OpenPort()
        {
            if (this.stream == null)
            {
                // A buffer size of 1 turns off FileStream buffering so bytes reach the device at
                // once. A second call while the stream is open does nothing.
                this.stream = new FileStream(this.device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }
        }

        public void ClosePort()
        {
            if (this.stream != null)
            {
                try
                {
                    this.stream.Dispose();
                }
                catch (IOException)
                {
                    // 写失败的数据在Dispose时再写一次; 那个错误Write已经报过了
                }
                // Cleared even when Dispose threw, so IsOpen becomes false and OpenPort can reopen
                // the device.
                this.stream = null;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // Precondition: OpenPort has been called; otherwise stream is null and this throws.
            this.stream.Write(buffer, offset, count);
            this.stream.Flush();
        }

        /// <summary>
        /// 最多等ReadTimeout毫秒到第一个字节, 之后读到QuietTime毫秒内不再有数据或读满为止
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                // Off Unix there is no timing here: the call returns whatever one stream read
                // gives.
                return this.stream.Read(buffer, offset, count);
            }
            int got = 0;
            // Waits up to 500 ms for the first byte, then 50 ms for each later chunk. Example:
            // count is 7 and the device sends 3 bytes after 100 ms and then nothing. The first
            // poll succeeds, 3 bytes are read, the 50 ms poll times out, and 3 is returned. With
            // no reply within 500 ms the result is 0.
            while (got < count && DataArrives(got == 0 ? ReadTimeout : QuietTime))
            {
                int n = this.stream.Read(buffer, offset + got, count - got);
                // A read of 0 means end of stream, so the loop stops instead of polling again.
                if (n <= 0) break;
                got += n;
            }
            return got;
        }

        private bool DataArrives(int milliseconds)
        {
            PollFd[] fds = { new PollFd { fd = this.stream.SafeFileHandle.DangerousGetHandle().ToInt32(), events = POLLIN } };
            // poll returns 0 on timeout and -1 on error, and both count as no data; otherwise the
            // descriptor must also report POLLIN.
            return poll(fds, 1, milliseconds) > 0 && (fds[0].revents & POLLIN) != 0;
        }

        private const short POLLIN = 1;

        /// <summary>
        /// Field order and sizes follow the C pollfd struct, which poll fills in place.
        /// </summary>
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        /// <summary>
        /// The In and Out attributes make the marshaller copy revents back into the array after the
        /// call.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, uint nfds, int timeout);
    }
}
