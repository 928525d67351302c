namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 一维条形码类型
    /// </summary>
    public enum BarcodeType : byte
    {
        /// <summary>
        /// UPC-A
        /// </summary>
        UPC_A = 0x00,
        /// <summary>
        /// UPC-E
        /// </summary>
        UPC_E = 0x01,
        /// <summary>
        /// EAN13
        /// </summary>
        EAN13 = 0x02,
        /// <summary>
        /// EAN8
        /// </summary>
        EAN8 = 0x03,
        /// <summary>
        /// CODE39
        /// </summary>
        CODE39 = 0x04,
        /// <summary>
        /// ITF （25码）
        /// </summary>
        I25 = 0x05,
        /// <summary>
        /// Codabar
        /// </summary>
        CODEBAR = 0x06,
        /// <summary>
        /// CODE93
        /// </summary>
        CODE93 = 0x07,
        /// <summary>
        /// CODE128
        /// </summary>
        CODE128 = 0x08,
        /// <summary>
        /// CODE11
        /// </summary>
        CODE11 = 0x09,
        /// <summary>
        /// MSI
        /// </summary>
        MSI = 0x0A
    }

    /// <summary>
    /// 单元格对齐方式
    /// </summary>
    public enum CellAlign : byte
    {
        /// <summary>
        /// Byte values 0 to 2 match the LineAlignment values, so either can be cast to the other.
        /// </summary>
        Left = 0x00,
        Center = 0x01,
        Right = 0x02
    }
}
