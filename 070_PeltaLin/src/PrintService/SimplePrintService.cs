using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.PrintService
{
    /// <summary>
    /// 简易打印实现
    /// </summary>
    public class SimplePrintService : ISimplePrintService
    {
        /// <summary>
        /// 简易打印
        /// </summary>
        /// <param name="printAction"></param>
        /// <param name="printSize"></param>
        /// <param name="datas"></param>
        /// <param name="tpl"></param>
        /// <param name="printAdapterSettings"></param>
        public void Print(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction printAction, SimplePrintTicketSize printSize, PrintObject datas, string tpl, PrintAdapterSettings printAdapterSettings)
        {
            // The first argument is always true here, so the provider always works in drive-print
            // mode.
            SimpleTagDataProvider dataProvider = new SimpleTagDataProvider(true,printSize,tpl);
            // The caller's printAction is passed on to the created job.
            SimpleTagTextTemplateTaskCreator creator
                = new SimpleTagTextTemplateTaskCreator(printAction,datas, dataProvider, printAdapterSettings);
            // Printing is queued as a task, so this returns before the job is printed.
            PrintServiceFactory.Create().AddPrintTask(creator);
        }
    }
}
