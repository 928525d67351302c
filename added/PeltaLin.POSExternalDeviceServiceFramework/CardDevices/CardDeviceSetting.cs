namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 读卡器设置：连接参数、卡号所在扇区/块、密钥与卡号数据格式
    /// </summary>
    public class CardDeviceSetting
    {
        /// <summary>
        /// 端口，如 COM1 或 USB
        /// </summary>
        public string Port { get; set; }

        public int BaudRate { get; set; }

        /// <summary>
        /// 读卡器型号
        /// </summary>
        public string DeviceType { get; set; }

        public CardReadMode CardReadMode { get; set; }

        /// <summary>
        /// 射频卡密钥（12 位十六进制，不足左补 F）
        /// </summary>
        public string RFCardKey { get; set; }

        public RFCardKeyMode RFCardKeyMode { get; set; }

        /// <summary>
        /// 卡号数据格式
        /// </summary>
        public SectorBlockDataType DataType { get; set; }

        public int CardNumberSector { get; set; }

        public int CardNumberBlock { get; set; }

        /// <summary>
        /// 卡号在块数据中的起止字节（End 为 0 时取整块）
        /// </summary>
        public int Start { get; set; }

        public int End { get; set; }

        /// <summary>
        /// SLE4442 卡号起止地址
        /// </summary>
        public int SLE4442Start { get; set; }

        public int SLE4442End { get; set; }

        /// <summary>
        /// 指定结束符格式下的结束符
        /// </summary>
        public string SpecifyTerminator { get; set; }

        /// <summary>
        /// 读卡号失败时的卡ID读取方式，1 表示读取卡ID
        /// </summary>
        public int ErrorCardIDReadType { get; set; }

        /// <summary>
        /// 卡号秘钥
        /// </summary>
        public string CardSectorDataKey { get; set; }
    }
}
