/*
 * Contract for one kind of template tag: Format marks matching tags as cells, and ConvterToCell
 * builds a cell from one of them.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public interface ITemplateFormatter
    {
        string Format(string tpl);

        string TagType { get; }

        ITemplateCell ConvterToCell(string cellText);
    }
}
