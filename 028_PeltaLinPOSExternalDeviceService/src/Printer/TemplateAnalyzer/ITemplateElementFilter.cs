using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Returns the elements to build for an item. The instance may be replaced through the ref
    /// parameter.
    /// </summary>
    public interface ITemplateElementFilter
    {
        /// <summary>
        /// 根据元素的标志来筛选元素
        /// </summary>
        /// <param name="args"></param>
        /// <param name="parent"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        IEnumerable<ElementBase> FilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance);
    }
}
