/*
 * Represents one rendered row as a list of cells; the list is created empty and cannot be
 * replaced.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows
{
    public class TemplateRow
    {
        public List<ITemplateCell> Cells { get; private set; } = new List<ITemplateCell>();
    }
}
