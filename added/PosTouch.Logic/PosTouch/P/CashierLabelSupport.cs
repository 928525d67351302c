using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    /// <summary>
    /// Spec types of a label printing template (LabelPrintingTemplate.specType) the cashier labels
    /// tell apart: a template laid out for the GDI label printers. Numbered among the
    /// parameter-sized specs (10000 and up, see the label price-tag module's specs).
    /// </summary>
    public enum LabelSpecTypeEnum : short
    {
        ParamType4GDI = 10001
    }

    /// <summary>
    /// How a cashier label is rendered: the print type (instruction printers get label commands,
    /// driver printers the filled text) and the template file under DPT used when the shop has no
    /// label template.
    /// </summary>
    public class CashierPrintParams
    {
        public string FileName { get; set; } = "cashierLabel.dpt";
        public PrintTypeEnum PrintType { get; set; }
    }
}
