namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Prints a receipt-style ticket from a text template, laid out for the given paper width.
    /// </summary>
    public interface ISimplePrintService
    {
        /// <summary>
        /// 小票类打印
        /// </summary>
        /// <param name="printAction">打印动作</param>
        /// <param name="printSize">纸张尺寸</param>
        /// <param name="datas">数据</param>
        /// <param name="tpl">打印文本模板</param>
        /// <param name="printAdapterSettings">打印设置</param>
        void Print(PrintAction printAction, SimplePrintTicketSize printSize, PrintObject datas, string tpl, PrintAdapterSettings printAdapterSettings);
    }
    
    /// <summary>
    /// 当没有记录可打印的时候会调用
    /// </summary>
    /// <returns>true 继续执行 false中止</returns>
    public delegate bool IsRecordNopCallback();

    /// <summary>
    /// 打印分类方式，按类进行打印
    /// </summary>
    public enum PrintSortType
    {
        /// <summary>
        /// 按明细一个一个打印
        /// </summary>
        Default = 0,
        /// <summary>
        /// 按分类进行打印
        /// </summary>
        Category = 1
    }

    /// <summary>
    /// 打印机尺寸
    /// </summary>
    public enum SimplePrintTicketSize
    {
        /// <summary>
        /// Paper widths are 58, 80 and 110 mm. The stored enum values are 0, 1 and 2, not the
        /// widths.
        /// </summary>
        Ticket58 = 0,
        Ticket80 = 1,
        Ticket110 = 2,
        D58 = Ticket58,
        D80 = Ticket80,
        Z110 = Ticket110,
        /// <summary>
        /// The normal paper width, 80 mm.
        /// </summary>
        PrintSizeNormal = Ticket80
    }
}
