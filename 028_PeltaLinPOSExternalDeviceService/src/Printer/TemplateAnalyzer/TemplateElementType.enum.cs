namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板支持的基本类型
    /// </summary>
    public enum TemplateElementType
    {

        /// <summary>
        /// 两个字节描述符
        /// 图片处理  GS v 0 m xL xH yL yH d1.....dk　
        ///
        ///将图片转换为 byte[]
        /// UTF-8字节格式的文字，+ 特殊图片字节 + UTF-8字节格式的文字,语言的设置
        /// </summary>
        Image = 0,
        /// <summary>
        /// 二维码
        /// </summary>
        QRCode = 1,
        /// <summary>
        /// 条码
        /// </summary>
        Barcode = 2,
        /// <summary>
        /// 文本
        /// </summary>
        Text = 3,
        /// <summary>
        /// 打印纸前进
        /// </summary>
        Feed = 4,
        /// <summary>
        /// 双倍高文本
        /// </summary>
        DoubleTallText = 5,
        /// <summary>
        /// 双倍高宽文本
        /// </summary>
        DoubleTallWideText = 6,

    }
}
