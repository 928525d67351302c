/*
 * Carries the template processor type selected for label printing.
 */
using PeltaLin.POSExternalDeviceServiceFramework.MemoryPrinter;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	public class TemplateInfo
	{
		public TemplateProcessorType LabelPrintingTemplateType { get; set; }
	}
}
