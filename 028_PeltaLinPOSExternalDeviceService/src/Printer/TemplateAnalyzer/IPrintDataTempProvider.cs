namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Returns true when the source was replaced through the ref parameter with a collection.
    /// </summary>
    public interface IPrintDataTempProvider
    {
        /// <summary>
        /// 检查数据类型，如果数集类型，转换第成数集类型
        /// </summary>
        /// <param name="source">原来的数据类型</param>
        /// <returns>true普通的转换成数组 false不需要转换</returns>
        bool CheckDataTemp(ref object source);
    }
}
