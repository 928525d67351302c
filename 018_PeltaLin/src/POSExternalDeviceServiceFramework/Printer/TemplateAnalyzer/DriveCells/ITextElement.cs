/*
 * Lets an element produce its WPF Inline for flow text.
 */
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    public interface ITextElement
    {
        Inline GetInline();
    }
}
