/*
 * Describes the page layout for a task: page size, margins in plain and unit-tagged form, and
 * common properties taken from a model.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrintTaskDescription
    {
        Size PageSize { get; }
        Padding Margin { get; }
        PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; }
        CommonProperty GetCommonProperty(object model);
    }
}
