/*
 * Defines the print service contract. It picks adapters for a print action, builds adapters from
 * configured settings and matches a task to an executor. It also queues tasks, either prebuilt or
 * produced from a model through a text-template or XPS data provider. Every queuing overload takes
 * an optional callback that receives a string, the task and the adapter.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IPrintService
    {
        void OpenCashBox();
        List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false);
        /// <summary>
        /// 打印任务需要取用哪个设备调用的方法
        /// </summary>
        /// <param name="printTask">需要打印的任务</param>
        PrintExecutor Find(PrintTask printTask, IPrintAdapter printAdapter);

        /// <summary>
        /// The configuration looks up settings by adapter type together with print action.
        /// </summary>
        IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config);
        /// <summary>
        /// 注册打印任务接口
        /// 一般控制
        /// </summary>
        /// <param name="printTask">此任务是一个设备中的一个端口</param>
        /// <param name="printers">提供设备打印机池</param>

        void AddPrintTask(PrintTask printTask, IEnumerable<IPrintAdapter> printers, Action<string, PrintTask, IPrintAdapter> callback = null);

        /// <summary>
        /// 添加打印任务，底层反射获取模板，根据指定模板进行打印
        /// </summary>
        void AddPrintTask(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null);

        /// <summary>
        /// Overload that renders a collection of models through one text-template provider.
        /// </summary>
        void AddPrintTask(PrintAction printAction, IEnumerable<object> printModel, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null);

        /// <summary>
        /// Overload that renders the model through an XPS provider, which yields FlowDocument
        /// objects instead of template text.
        /// </summary>
        void AddPrintTask(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null);
    }
}
