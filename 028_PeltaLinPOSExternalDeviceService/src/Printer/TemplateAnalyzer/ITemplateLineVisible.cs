namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Returning false leaves the line out of the output.
    /// </summary>
    public interface ITemplateLineVisible
    {
        /// <summary>
        /// 设置一行是否可见
        /// </summary>
        /// <param name="args"></param>
        /// <param name="instance"></param>
        /// <param name="fieldAttr"></param>
        /// <returns></returns>
        bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr);
    }
}
