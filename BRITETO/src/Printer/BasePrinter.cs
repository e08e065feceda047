/*
 * Base class for printers, holding one IPort built from settings. Every write or read opens the
 * port first if it is closed, and leaves it open afterwards. Query methods send a command and read
 * the reply within the port's limited wait, and the protocol probes decide only by whether any
 * reply byte came back. The remaining methods build raw command byte arrays and send them through
 * SendSimpleCommand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRITETO.EntLib.Ports;

namespace BRITETO.Printer
{
    /// <summary>
    /// 打印机基类. 每个与打印机通讯的方法在端口关闭时先打开端口; 关闭由调用者负责.
    /// </summary>
    public abstract class BasePrinter
    {
        /// <summary>
        /// Null until SetPortsettings is called. IsPortOpen and ClosePort allow null, but OpenPort,
        /// SupportBidi and every send or read throw before the port is set.
        /// </summary>
        private IPort port;

        /// <summary>
        /// The probes return these codes: 0 and 1 here, and 2 from STAR_PROTOCOL.
        /// </summary>
        public int ESC_Protocol
        {
            get { return 0; }
        }

        public int TSC_Protocol
        {
            get { return 1; }
        }

        private const int STAR_PROTOCOL = 2;

        public void SetPortsettings(IPortSettings settings)
        {
            // The old port is closed before it is replaced so that its device is not left held.
            ClosePort();
            this.port = PortUtility.CreatePortObjectFromPortSettins(settings);
        }

        public bool IsPortOpen
        {
            get { return this.port != null && this.port.IsOpen; }
        }

        public bool SupportBidi
        {
            get { return this.port.SupportBidi; }
        }

        /// <summary>端口能否打开; 试过之后关闭</summary>
        public bool CanClaimPort
        {
            get
            {
                try
                {
                    // The finally block always closes the port, so reading this property while the
                    // port is open also closes it.
                    OpenPort();
                    return IsPortOpen;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    ClosePort();
                }
            }
        }

        public void OpenPort()
        {
            if (!this.port.IsOpen)
            {
                this.port.OpenPort();
            }
        }

        public void ClosePort()
        {
            if (IsPortOpen)
            {
                this.port.ClosePort();
            }
        }

        public void WriteData(byte[] data, int length)
        {
            OpenPort();
            this.port.WriteData(data, 0, length);
        }

        public int ReadData(ref byte[] buffer)
        {
            return ReadData(ref buffer, 0, buffer.Length);
        }

        /// <summary>有限等待, 返回读到的字节数</summary>
        public int ReadData(ref byte[] buffer, int offset, int count)
        {
            OpenPort();
            return this.port.ReadData(buffer, offset, count);
        }

        /// <summary>先清空缓冲区再读, 没读到的部分为0</summary>
        public int ReadDataS(ref byte[] buffer, int offset, int count)
        {
            // Bytes not received stay 0, so callers can read a fixed-size reply even when the
            // printer answers short or not at all.
            Array.Clear(buffer, offset, count);
            return ReadData(ref buffer, offset, count);
        }

        public void SendSimpleCommand(byte[] command)
        {
            WriteData(command, command.Length);
        }

        public void PrintDeviceInfo(byte[] command)
        {
            SendSimpleCommand(command);
        }

        /// <summary>data是调用者填好参数的command</summary>
        public void PrintDeviceInfo(byte[] command, byte[] data)
        {
            SendSimpleCommand(data ?? command);
        }

        /// <summary>发送读取指令, 返回两字节(低字节在前)的数值</summary>
        public int GetPrinterADFInfo(byte[] command)
        {
            byte[] reply = new byte[2];
            SendSimpleCommand(command);
            ReadDataS(ref reply, 0, 2);
            // Example: a reply of 0x34 0x12 gives 0x1234 = 4660. With no reply both bytes stay 0,
            // and so does the result.
            return reply[0] | (reply[1] << 8);
        }

        /// <summary>把value填入command的最后两个字节后发送</summary>
        public void SetDeviceADF(string value, byte[] command)
        {
            // Spaces are removed first, so "1 024" gives 1024; any other non-digit makes int.Parse
            // throw.
            int adf = int.Parse(value.Replace(" ", ""));
            // A copy is changed so that the caller's command array keeps its original bytes.
            byte[] data = (byte[])command.Clone();
            // Only the low 16 bits are kept; for example, 1024 fills the last two bytes with 0x00
            // and then 0x04.
            data[data.Length - 2] = (byte)adf;
            data[data.Length - 1] = (byte)(adf >> 8);
            SendSimpleCommand(data);
        }

        /// <summary>ESC/POS打印机回答实时状态查询, TSC打印机不回答</summary>
        public int IsESCProtocol()
        {
            byte[] reply = new byte[1];
            SendSimpleCommand(Command.PRINTER_STATUS_AND_IF_OFFLINE);
            // Any byte within the read wait means ESC, and none means TSC, so silence for any
            // reason also gives TSC.
            return ReadData(ref reply) > 0 ? ESC_Protocol : TSC_Protocol;
        }

        /// <summary>Star模式的打印机回答ESC ACK SOH, ESC/POS模式不回答</summary>
        public int IsStarProtocol()
        {
            byte[] reply = new byte[7];
            SendSimpleCommand(Command.STAR_STATUS);
            // In the same way, any reply means Star and none means ESC.
            return ReadData(ref reply) > 0 ? STAR_PROTOCOL : ESC_Protocol;
        }

        /// <summary>ESC/POS条码测试页: CODE128、CODE39、EAN13</summary>
        public void btnBarcodeTestCode()
        {
            List<byte> page = new List<byte> { 0x1b, 0x40, 0x1b, 0x61, 1, 0x1d, 0x68, 80, 0x1d, 0x77, 2, 0x1d, 0x48, 2 };
            AddBarcode(page, 73, "{BBRITETO-128");
            AddBarcode(page, 69, "TEST39");
            AddBarcode(page, 67, "690123456789");
            page.AddRange(new byte[] { 0x1b, 0x61, 0 });
            SendSimpleCommand(page.ToArray());
        }

        private static void AddBarcode(List<byte> page, byte type, string data)
        {
            // Each barcode is made of the two prefix bytes, the type, a length byte equal to the
            // character count, the ASCII data and a line feed. "TEST39" adds 4 + 6 + 1 = 11 bytes.
            // A string longer than 255 characters would wrap the length byte.
            page.AddRange(new byte[] { 0x1d, 0x6b, type, (byte)data.Length });
            page.AddRange(Encoding.ASCII.GetBytes(data));
            page.Add(0x0a);
        }

        /// <summary>TSC条码测试标签</summary>
        public void btnBarcodeTestTSCCode()
        {
            // The TSC commands are ASCII text lines ending in CR LF, sent together as one block.
            SendSimpleCommand(Encoding.ASCII.GetBytes(
                "SIZE 58 mm,40 mm\r\nGAP 2 mm,0\r\nCLS\r\n" +
                "BARCODE 20,20,\"128\",80,1,0,2,2,\"BRITETO128\"\r\n" +
                "BARCODE 20,150,\"39\",80,1,0,2,4,\"TEST39\"\r\nPRINT 1,1\r\n"));
        }

        /// <summary>黑块打印: 384点宽、64点高的全黑光栅图</summary>
        public void btnBlockPrintCode()
        {
            // 8 header bytes, 48 × 64 = 3072 image bytes and a closing line feed make 3081 bytes;
            // 48 bytes per row give 384 dots.
            byte[] block = new byte[8 + 48 * 64 + 1];
            new byte[] { 0x1d, 0x76, 0x30, 0, 48, 0, 64, 0 }.CopyTo(block, 0);
            // Every image byte is set to 0xff so that all dots print; the header and the final
            // line feed are left as set.
            for (int i = 8; i < block.Length - 1; i++)
            {
                block[i] = 0xff;
            }
            block[block.Length - 1] = 0x0a;
            SendSimpleCommand(block);
        }

        /// <summary>ESC d n: 走纸n行</summary>
        public void FeedLine(int lines)
        {
            // The count is cast to a byte, so only values from 0 to 255 pass unchanged; 300 sends
            // 44.
            SendSimpleCommand(new byte[] { 0x1b, 0x64, (byte)lines });
        }

        /// <summary>GS V 66 0: 走纸到切刀位置并切纸</summary>
        public void CutPaper()
        {
            SendSimpleCommand(new byte[] { 0x1d, 0x56, 0x42, 0 });
        }
    }
}
