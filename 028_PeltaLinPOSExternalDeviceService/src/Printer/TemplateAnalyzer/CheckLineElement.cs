using System.Xml.Serialization;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Class that specifies content that is to be output to a check line.
    /// </summary>
    public class CheckLineElement : ElementListBase
    {
        /// <summary>
        /// Items allowed in this element type are text and field
        /// </summary>
        /// <param name="item">candidate list item</param>
        /// <returns>True if candidate is allowed</returns>
        protected override bool AllowItem(ElementBase item)
        {
            // The is checks also accept subclasses of TextElement or FieldElement, and reject a
            // null item, since null matches neither type.
            return (item is TextElement || item is FieldElement);
        }
    }

}
