namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// TD中的属性
    /// align 对齐方式，0左，1中，2右
    /// width 当前cell宽度
    /// 一个cell元素可以来描述一个文本,一个条码,一个二维码
    /// 对于该cell如果为flex=1的模块的异常，其它属性省略！！
    /// 
    /// 接下来为TD属性，第二个元素．
    /// CONTENT_TYPE_TEXT描述文本时含有如下属性：
    /// fs    当前文本大小．－－数值，一般就为1，
    /// text   具体的文本
    /// 
    /// 当该cell描述的是一个二维码时，其属性为
    /// fs   二维码大小
    /// colspan  是否占用几行，数值．
    /// s 一般为'QR_CODE';
    /// url 为二维码url
    ///
    ///当该cell描述一个条码时，属性如下：
    /// fs 条码宽度
    /// type 条码格式
    /// text　条码所承载的信息

    public enum CellAlign : byte
    {
        /// <summary>
        /// Matches the template's align values 0, 1 and 2.
        /// </summary>
        Left = 0,
        Center = 1,
        Right = 2
    }
}
