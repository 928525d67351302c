namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// One physical or logical printer. The service asks Premise first and only calls Print on
    /// adapters that accept the action.
    /// </summary>
    public interface IPrintAdapter
    {

        /// <summary>
        /// 设备类型
        /// </summary>
        PrintAdapterType PrintAdapterType { get; }

        /// <summary>
        /// 先决条件 
        /// 如果满足返回true，否则返回false
        /// </summary>
        /// <param name="printAction">
        /// 打印的类别
        /// </param>
        /// <returns>
        /// 如果true,则打到当前打印机，否则不打
        /// </returns>
        bool Premise(PrintAction printAction);
        /// <summary>
        ///  获取配置信息
        /// </summary>
        PrintAdapterSettings Settings { get;set; }

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="printTask">打印任务</param>

        bool Print(PrintTask printTask, out string msg);

        /// <summary>
        /// Identifies this adapter for a given action, so one adapter may report a different id per
        /// action.
        /// </summary>
        string GetPrintAdapterId(PrintAction printAction);

    }
}
