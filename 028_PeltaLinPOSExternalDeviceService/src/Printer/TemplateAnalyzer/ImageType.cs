namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Kinds of image in a template. None means ordinary text, not an image.
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// 正常
        /// </summary>
        None,
        /// <summary>
        /// 二维码
        /// </summary>
        Qrc,
        /// <summary>
        /// 条码
        /// </summary>
        Barcode,
        /// <summary>
        /// image
        /// </summary>
        Img,
        /// <summary>
        /// 动态图片
        /// </summary>
        Dcimg
    }
}
