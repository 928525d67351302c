/*
 * Chooses which elements of an item list to build; the instance is passed by ref, so it may be
 * replaced.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateElementFilter
    {
        IEnumerable<ElementBase> FilterElements(TemplateBuildArgs args,ItemListElement parent,ref object instance);
    }
}
