namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Restricts which fields may act as selectors, so that not every field becomes a condition.
    /// </summary>
    public interface ISelectorSource
    {
        /// <summary>
        /// 判断某个字段值是否可作为选择条件输入。
        /// 避免将所有的字段都当作选择条件。
        /// </summary>
        /// <param name="selectorName">条件名称</param>
        /// <returns></returns>
        bool IsSelector(string selectorName);
    }
}
