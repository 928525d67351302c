/*
 * Creates tag-text print tasks whose printer list comes from the PrintAdapterSettings the caller
 * supplies. On every precheck, command printers are built from those settings and kept only if
 * they accept the action. For cash box operations, a printer is also kept only if it implements
 * ICashBox.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;

namespace PeltaLin.PrintService
{
    class SimpleTagTextTemplateTaskCreator : PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators.TextTemplateTaskCreator
    {
        private PrintAdapterSettings printAdapterSettings;

        public SimpleTagTextTemplateTaskCreator(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider, PrintAdapterSettings printAdapterSettings)
            : base(printAction, printModel, dataProvider)
        {
            this.printAdapterSettings = printAdapterSettings;
        }

        /// <summary>
        /// Adapters are created anew on each call; the result can be empty when no printer passes
        /// Premise or, with isCashBox set, none is an ICashBox.
        /// </summary>
        protected override List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false)
        {
            var allPrinters = PrintAdapterFactory.CreateCommandPrinters(printAdapterSettings);
            var result = new List<IPrintAdapter>();

            foreach (var temp in allPrinters)
            {
                //打开钱箱的时候，只使用钱箱打印机
                if (isCashBox && !(temp is ICashBox)) continue;

                if (temp.Premise(printAction))
                    result.Add(temp);
            }

            return result;
        }

    }
}
