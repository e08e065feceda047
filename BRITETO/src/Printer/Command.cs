namespace BRITETO.Printer
{
    /// <summary>
    /// 打印机指令. 标准ESC/POS指令之外, 以DC2(0x12)开头的是厂家指令:
    /// 12 28 41 pL pH fn d1..dk 设置fn的值, 12 28 42 01 00 fn 读回fn的值.
    /// </summary>
    public static class Command
    {
        /// <summary>DLE EOT 1: 打印机状态, bit3 = 脱机</summary>
        public static readonly byte[] PRINTER_STATUS_AND_IF_OFFLINE = { 0x10, 0x04, 1 };
        /// <summary>DLE EOT 2: 脱机原因</summary>
        public static readonly byte[] PRINTER_OFFLINE_CASE = { 0x10, 0x04, 2 };
        /// <summary>DLE EOT 3: 错误原因</summary>
        public static readonly byte[] PRINTER_ERROR_STATUS = { 0x10, 0x04, 3 };
        /// <summary>DLE EOT 4: 纸传感器状态</summary>
        public static readonly byte[] SELECT_PRINTER_STATUS_INFO = { 0x10, 0x04, 4 };
        /// <summary>ESC ACK SOH: Star状态请求</summary>
        public static readonly byte[] STAR_STATUS = { 0x1b, 0x06, 0x01 };
        public static readonly byte[] ENABLE_BOOT_MODE_ZH = { 0x12, 0x28, 0x41, 2, 0, 0x62, 1 };
        public static readonly byte[] ENABLE_BOOT_MODE_EN = { 0x12, 0x28, 0x41, 2, 0, 0x62, 0 };
        /// <summary>切纸后鸣叫: 最后三个字节是鸣叫时间、间隔、停止时间</summary>
        public static readonly byte[] OPEN_CUTTED_SOUNDING = { 0x12, 0x28, 0x41, 5, 0, 0x61, 0x64, 1, 1, 1 };
        public static readonly byte[] CLOSE_CUTTED_SOUNDING = { 0x12, 0x28, 0x41, 2, 0, 0x61, 0 };
        public static readonly byte[] GET_DEVICE_AD = { 0x12, 0x28, 0x42, 1, 0, 0x63 };
        public static readonly byte[] GET_DEVICE_ADF = { 0x12, 0x28, 0x42, 1, 0, 0x64 };
        /// <summary>最后两个字节是ADF值(低字节在前)</summary>
        public static readonly byte[] SET_DEVICE_ADF = { 0x12, 0x28, 0x41, 3, 0, 0x64, 0, 0 };
    }
}
