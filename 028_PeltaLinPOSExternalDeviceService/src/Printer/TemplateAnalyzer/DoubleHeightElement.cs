using System.Xml.Serialization;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Class that specifies content that is to have double height
    /// </summary>
    public class DoubleHeightElement : ElementListBase
    {
        /// <summary>
        /// Items allowed in this element type are text and field
        /// </summary>
        /// <param name="item">candidate list item</param>
        /// <returns>True if candidate is allowed</returns>
        protected override bool AllowItem(ElementBase item)
        {
            // Only text or field items, including their subclasses, are accepted; a null item
            // fails both type checks.
            return (item is TextElement || item is FieldElement);
        }

        /// <summary>
        /// Perform final build steps
        /// </summary>
        /// <param name="args">Build arguments</param>
        protected override void OnBuild(TemplateBuildArgs args)
        {
            // Only the base build runs here, so this element builds the same way the list base
            // class does.
            base.OnBuild(args);
        }
    }

}
