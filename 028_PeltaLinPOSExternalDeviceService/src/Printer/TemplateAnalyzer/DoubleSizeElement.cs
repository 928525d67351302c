using System.Xml.Serialization;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Class that specifies content that is to have double width, double height
    /// </summary>
    public class DoubleSizeElement : ElementListBase
    {
        /// <summary>
        /// Items allowed in this element type are text and field
        /// </summary>
        /// <param name="item">candidate list item</param>
        /// <returns>True if candidate is allowed</returns>
        protected override bool AllowItem(ElementBase item)
        {
            // Accepts text or field items, including subclasses; a null item fails both type
            // checks and is refused.
            return (item is TextElement || item is FieldElement);
        }
    }

}
