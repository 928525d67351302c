namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Queried before reflection. When TryGetFieldValue returns false, the value is read by
    /// reflection instead.
    /// </summary>
    public interface ITemplateFieldSource
    {
        /// <summary>
        /// 自定义取值,优先调用扩展接口取值，如果取不到再使用反射
        /// </summary>
        /// <param name="args"></param>
        /// <param name="field"></param>
        /// <param name="result"></param>
        /// <returns>是否取到值</returns>
        bool TryGetFieldValue(TemplateBuildArgs args, string field, out string result);

        /// <summary>
        /// 格式化集合中的数据
        /// </summary>
        /// <param name="args"></param>
        /// <param name="field"></param>
        /// <param name="list"></param>
        void FormatListValue(TemplateBuildArgs args, string field, ref object list);
    }
}
