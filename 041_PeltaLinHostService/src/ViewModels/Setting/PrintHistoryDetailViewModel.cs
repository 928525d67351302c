/*
 * Backs a modal dialog that shows one print task's template text and lets the user either retry or
 * ignore that task, with the mode fixed by the operate type given to the constructor. The
 * constructor normalises the template's line breaks and sets the caption, and the two button flags
 * read the same operate type, so only one action button is shown. Retry gets the print service and
 * prechecks adapters for the task's print action. It finds the adapter recorded on the task,
 * rebuilds the document rows, resets the task's state and queues it to that single adapter. Ignore
 * marks the task Ignore and saves it through the history repository. On success both set the
 * window's DialogResultEx to Yes and close it, and the opener uses that result to reload its list.
 */
using Microsoft.Win32;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PosTouch._Common.Printer;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PosTouch.Printer;
using PosTouch.Printer.PrintDataReader;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;


namespace PeltaLin.HostService.ViewModels.Setting
{
    /// <summary>
    /// 打印记录详情弹窗--ViewModel
    /// </summary>
    public class PrintHistoryDetailViewModel : Bindable
    {
        /// <summary>
        /// Window that hosts this dialog, assigned from outside; it owns the message boxes and is
        /// closed after a successful action, and the close code checks it for null first.
        /// </summary>
        public UIKit.Controls.WindowEx PrintHistoryDetailWindow;
        private string printContent;

        public PrintHistoryDetailViewModel(PrintHistoryOperateType printHistoryOperateType, PrintTask printTask)
        {
            // The task is stored first because the rest of the constructor reads from it;
            // printTask and its PrintDocument must both be non-null here.
            task = printTask;
            var currentTemplate = task.PrintDocument.CurrentTemplate;
            // Each "\n" becomes Environment.NewLine ("\r\n" on Windows), so a stored "\r\n" first
            // turns into "\r\r\n" and the second Replace collapses it back: "A\r\nB" gives
            // "A\r\r\nB" and then "A\r\nB", while "A\nB" gives "A\r\nB".
            if (!string.IsNullOrEmpty(currentTemplate))
                currentTemplate = currentTemplate.Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
            else
                currentTemplate = "无打印内容！".Localize();
            PrintContent = currentTemplate;
            operateType = printHistoryOperateType;
            // Retry gets the retry caption; every other operate type gets the ignore caption.
            Caption = operateType == PrintHistoryOperateType.Retry ? "重试".Localize() : "忽略".Localize();
        }
        /// <summary>
        /// 打印内容
        /// </summary>
        public string PrintContent
        {
            get
            {
                return printContent;
            }
            set
            {
                printContent = value;
                RaiseNotifyPropertyChanged("PrintContent");
            }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        private PrintHistoryOperateType operateType { get; set; }

        /// <summary>
        /// 操作caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 是否显示”忽略“按钮
        /// </summary>
        public bool IsShowIgnoreBtn
        {
            get
            {
                // Both button flags compare the same field, so at most one of them is true.
                return operateType == PrintHistoryOperateType.Ignore;
            }
        }

        /// <summary>
        /// 是否显示”重试“按钮
        /// </summary>
        public bool IsShowRetryBtn
        {
            get
            {
                return operateType == PrintHistoryOperateType.Retry;
            }
        }

        /// <summary>
        /// The task being handled; retry replaces its PrintDocument or Rows and resets its state on
        /// this same object, which the list row also holds.
        /// </summary>
        private PrintTask task { get; set; }

        /// <summary>
        /// 重试Command
        /// </summary>
        public IViewCommand RetryCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (task == null)
                    {
                        MessageBox.OKShow(PrintHistoryDetailWindow, "打印内容不存在，请确认！".Localize(), "提示".Localize(), "确认".Localize());
                        return;
                    }
                    // An empty or null adapter list from the precheck ends the command before the
                    // task is changed.
                    IPrintService printService = PrintServiceFactory.Create();
                    //打印预热
                    List<IPrintAdapter> printerAdapters = printService.PrecheckPrinterAdapter(task.PrintAction, false);
                    if (printerAdapters == null || printerAdapters.Count == 0)
                    {
                        MessageBox.OKShow(PrintHistoryDetailWindow, "未设置打印设备，请确认！".Localize(), "提示".Localize(), "确认".Localize());
                        return;
                    }
                    //打印防重规则:同一打印设备。
                    IPrintAdapter provider = printerAdapters.Find(o => o.GetPrintAdapterId() == task.PrintAdapterId);
                    if (provider == null)
                    {
                        //若是厨房小票打印类型的，则获取打印设备的id
                        if (task.PrintAction == PrintAction.KitchenTicket && task.PrintDocument != null && task.PrintDocument.CommonProperty != null && task.PrintDocument.CommonProperty.DeviceId.HasValue)
                        {
                            //获取打印设备
                            IUserPrinterRepository userPrinterRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserPrinterRepository>(false);
                            UserPrinter userPrinter = userPrinterRepository.GetUserPrinterByUid(task.PrintDocument.CommonProperty.DeviceId.Value);
                            if (userPrinter != null)
                            {
                                provider = printerAdapters.Where(T => T is NetPrinter).FirstOrDefault(o => (o as NetPrinter).Address == userPrinter.Address);
                            }
                        }
                    }
                    if (provider != null)
                    {
                        //进行重试
                        if (task.PrintDocument.TagProviderName != null)//ttua机制
                        {
                            TemplateTagProcessor templateTagProcessor = new TemplateTagProcessor();
                            var printProvider = TagTicketDataReader.GetTypeFromName(task.PrintDocument.TagProviderName);
                            if (printProvider != null)
                            {
                                // The type is created through its parameterless constructor, and
                                // the explicit cast throws if it does not implement
                                // ITextTemplatePrintDataProvider.
                                ITextTemplatePrintDataProvider TextTemplateProvider = (ITextTemplatePrintDataProvider)Activator.CreateInstance(printProvider);
                                if (task.PrintAction == PrintAction.KitchenTicket)
                                {
                                    // If the stored model does not deserialise to a kitchen ticket
                                    // model, Rows keep their stored value and control falls
                                    // through to the empty-rows check.
                                    var kitchenModel = PrinterRetryUtils.DeserializeModel(task.PrintDocument.TagModel) as KictchenTicketPrintModel;
                                    if (kitchenModel != null)
                                    {
                                        // The kitchen path relies on the created provider being a
                                        // TagKitchenTicketDataReader, because SetPrintSize is
                                        // called on the result of the as-cast.
                                        TagKitchenTicketDataReader tagKitchenTicketDataReader = TextTemplateProvider as TagKitchenTicketDataReader;
                                        tagKitchenTicketDataReader.SetPrintSize(kitchenModel.PrintSize);
                                        //重试内容重新解析
                                        if (kitchenModel.PrintMode == PrintModeEnum.DrivePrint)//驱动重试
                                        {
                                            TemplateDriveProcessor templateDriveProcessor = new TemplateDriveProcessor();
                                            tagKitchenTicketDataReader.UseDrivePrint = true;
                                            task.PrintDocument = templateDriveProcessor.GetPeltalinPrintDocument(provider, kitchenModel, tagKitchenTicketDataReader);
                                            printService.AddPrintTask(task.PrintAction, kitchenModel, TextTemplateProvider);
                                            MessageBox.OKShow(PrintHistoryDetailWindow, "发起打印重试成功！".Localize(), "提示".Localize(), "确认".Localize());
                                            if (PrintHistoryDetailWindow != null)
                                            {
                                                PrintHistoryDetailWindow.DialogResultEx = MessageBoxResult.Yes;
                                                PrintHistoryDetailWindow.Close();
                                            }
                                            return;//直接下发指令
                                        }
                                        task.PrintDocument.Rows = templateTagProcessor.ParseRows(provider, task.PrintDocument.InputTemplate, kitchenModel, tagKitchenTicketDataReader);
                                    }
                                }
                                else
                                {
                                    // Non-kitchen tag documents on XPS or Win32 driver adapters
                                    // are refused with a message before anything is re-rendered.
                                    if (provider.PrintAdapterType == PrintAdapterType.XpsPrinter || provider.PrintAdapterType == PrintAdapterType.Win32Printer)
                                    {
                                        MessageBox.OKShow(PrintHistoryDetailWindow, "暂不支持驱动打印重试！".Localize(), "提示".Localize(), "确认".Localize());
                                        return;
                                    }
                                    // A null model leaves Rows as stored, and the empty check
                                    // below then decides whether the retry can go ahead.
                                    var model = PrinterRetryUtils.DeserializeModel(task.PrintDocument.TagModel);
                                    //小票打印重试，重新渲染table
                                    if (model != null)
                                    {
                                        task.PrintDocument.Rows = templateTagProcessor.ParseRows(provider, task.PrintDocument.InputTemplate, model, TextTemplateProvider);
                                    }
                                }
                            }

                        }
                        else
                        {
                            //重新渲染节点数据
                            TemplateFormatter templateProcessor = new TemplateFormatter();
                            // Without a Node, Rows keep their stored value.
                            if (task.PrintDocument.Node != null)
                                task.PrintDocument.Rows = templateProcessor.RowFormat(task.PrintDocument.Node, true);
                        }
                        // Every path meets here; null or empty rows stop the retry before the
                        // state reset, so an empty document is never queued.
                        if (task.PrintDocument.Rows == null || task.PrintDocument.Rows.Count() == 0)
                        {
                            MessageBox.OKShow(PrintHistoryDetailWindow, "打印内容为空，无法重试！".Localize(), "提示".Localize(), "确认".Localize());
                            return;
                        }
                        //更新状态并重新打印
                        task.State = PrintState.UnStarted;
                        task.RetryTimes = 0;
                        task.IsMainDataSent = false;
                        printService.AddPrintTask(task, new List<IPrintAdapter>() { provider });
                        MessageBox.OKShow(PrintHistoryDetailWindow, "发起打印重试成功！".Localize(), "提示".Localize(), "确认".Localize());
                        if (PrintHistoryDetailWindow != null)
                        {
                            PrintHistoryDetailWindow.DialogResultEx = MessageBoxResult.Yes;
                            PrintHistoryDetailWindow.Close();
                        }
                    }
                    else
                    {
                        // Reached when neither the adapter id nor the kitchen address lookup found
                        // a device.
                        MessageBox.OKShow(PrintHistoryDetailWindow, "未能找到指定打印机！".Localize(), "提示".Localize(), "确认".Localize());
                    }
                });
            }
        }

        /// <summary>
        /// 忽略Command
        /// </summary>
        public IViewCommand IgnoreCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         if (task == null)
                         {
                             MessageBox.OKShow(PrintHistoryDetailWindow, "打印内容不存在，请确认！".Localize(), "提示".Localize(), "确认".Localize());
                             return;
                         }
                         // The state is set on the in-memory task before saving, and the bool from
                         // UpdatePrintTask decides which message is shown and whether the dialog
                         // closes.
                         task.State = PrintState.Ignore;
                         var printRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>(false);
                         if (printRepository.UpdatePrintTask(task))
                         {
                             MessageBox.OKShow(PrintHistoryDetailWindow, "异常打印记录忽略成功！".Localize(), "提示".Localize(), "确认".Localize());
                             if (PrintHistoryDetailWindow != null)
                             {
                                 PrintHistoryDetailWindow.DialogResultEx = MessageBoxResult.Yes;
                                 PrintHistoryDetailWindow.Close();
                             }
                         }
                         else
                         {
                             MessageBox.OKShow(PrintHistoryDetailWindow, "异常打印记录忽略失败！".Localize(), "提示".Localize(), "确认".Localize());
                         }
                     });
            }
        }
    }
}
