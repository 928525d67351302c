/*
 * Declares the print service that turns print requests into queued tasks across one or more
 * printer adapters. Callers can check adapters for a print action with PrecheckPrinterAdapter,
 * build adapters from settings with CreatePrintersWithSettings, and enqueue work through the
 * AddPrintTask overloads, which accept a task creator, a ready task with explicit printers, or a
 * print action with template models and a data provider. Every AddPrintTask overload returns an
 * int, and the callback variants take one callback that also carries a string and a success
 * callback, both given the task and adapter. Separate entry points handle desktop cloud tasks,
 * kitchen display tasks on a port defaulting to 9100, and the cash drawer.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Collections.Concurrent;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印服务
    /// </summary>
    public interface IPrintService
    {
        #region 传统打印服务

        /// <summary>
        /// 打开钱箱
        /// </summary>
        void OpenCashBox();
      
        /// <summary>
        /// 检查打印机
        /// </summary>
        List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false);

        /// <summary>
        /// 根据任务和适配器获取打印执行器（负责业务调用）
        /// </summary>
        PrintExecutor Find(PrintTask printTask, IPrintAdapter printAdapter);

        /// <summary>
        /// 从打印相关设置中生成对应的打印器
        /// </summary>
        /// <returns></returns>
        IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config);

        /// <summary>
        /// 增加打印任务
        /// </summary>
        int AddPrintTask(PrintTaskCreator printTaskCreator, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null);
        /// <summary>
        /// 增加打印任务
        /// </summary>
        int AddPrintTask(PrintTask printTask, IEnumerable<IPrintAdapter> printers, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null);

        /// <summary>
        /// 向打印队列中增加打印任务
        /// </summary>
        /// <param name="printAction">打印动作</param>
        /// <param name="printModel">打印模板Id</param>
        /// <param name="printCount">打印次数</param>
        /// <param name="dataProvider">打印内容提供器<see cref="ITextTemplatePrintDataProvider"/></param>
        int AddPrintTask(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null);

        ///// <summary>
        ///// 增加打印任务
        ///// </summary>
        int AddPrintTask(PrintAction printAction, object printModel, int printCount, ITextTemplatePrintDataProvider dataProvider);

        /// <summary>
        /// Takes several template models for one action with a single text data provider; unlike
        /// the single-model overloads it has no print count or callbacks.
        /// </summary>
        int AddPrintTask(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider);

        /// <summary>
        /// Uses an XPS data provider instead of the text template provider, for one model and
        /// without callbacks.
        /// </summary>
        int AddPrintTask(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider);

        /// <summary>
        /// 向打印队列中增加打印任务
        /// </summary>
        /// <param name="printAction">打印动作</param>
        /// <param name="printModel">打印模板Id</param>
        /// <param name="printCount">打印次数</param>
        /// <param name="dataProvider">打印内容提供器<see cref="ITextTemplatePrintDataProvider"/></param>
        PrintExecutor AddPrintTaskForQueue(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider);

        #endregion

        /// <summary>
        /// 增加桌面云打印任务
        /// </summary>
        void AddTask(BaseTask task);

        /// <summary>
        /// 增加KDS显示单打印任务（厨房）
        /// </summary>
        void AddKdsTask(KdsTask task, int servicePort = 9100);
    }
}
