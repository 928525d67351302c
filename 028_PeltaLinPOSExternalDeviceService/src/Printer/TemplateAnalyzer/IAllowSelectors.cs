/*
 * Marks template elements that can hold selector elements; each one is added through a single
 * AddSelectorElement call.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal interface IAllowSelectors
    {
        /// <summary>
        /// 添加一个选择器元素
        /// </summary>
        /// <param name="elem"></param>
        void AddSelectorElement(SelectorElement elem);
    }
}
