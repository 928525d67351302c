/*
 * Drives a dialog that prints RFID labels for one production-plan item and tracks their progress.
 * ConfirmCommand checks the quantity or weight and the configured RFID printer SDK. It then asks
 * the binding service for one EPC per label, builds one label model per EPC and queues them on the
 * print service. The constructor subscribes success and error handlers on the shared event
 * aggregator. These handlers advance PrintValue toward PrintMaximum under lockPrinterPrintObj,
 * bind printed EPCs to the plan item in the background and tally labels for a single telemetry
 * report. CloseCommand or Dispose flushes that report and unsubscribes the handlers, and
 * CloseCommand also cancels the executor and adds the accumulated count and weight to the plan
 * item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.TraceLog;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PosTouch;
using PosTouch._Common.Printer.PrintDataReader.Label;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System.Windows;
using LabelType = PosTouch._Common.Printer.PrintDataReader.Label.LabelType;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// Each opened dialog gets its own instance, which keeps aggregator subscriptions until
    /// CloseCommand runs or Dispose is called.
    /// </summary>
    public class PlanPrintViewModel : Bindable, IDisposable
    {
        /// <summary>
        /// Guards isStartPrint and the progress totals PrintValue, PrintCountSum and WeightSum,
        /// which change in printer callbacks as well as in the commands.
        /// </summary>
        private object lockPrinterPrintObj = new object();
        private bool isStartPrint = false;
        /// <summary>
        /// Guards the RFID label tally and its reported flag, so a count added by a success
        /// callback cannot interleave with a flush from Close, Dispose or the last callback.
        /// </summary>
        private object lockRfidPrintReport = new object();
        private int rfidPrintSuccessLabelCount = 0;
        private bool rfidPrintSuccessLabelReported = false;
        /// <summary>
        /// Kept as fields so the delegate instances handed to Subscribe in the constructor are the
        /// same ones later passed to Unsubscribe.
        /// </summary>
        readonly Action<PrintSuccessEventArgs> printSuccessHandler;
        readonly Action<PrintErrorEventArgs> printErrorHandler;
        LabelPriceTagViewModel PageViewModel;
        ProductPlanItemViewModel PlanItemViewModel;

        /// <summary>
        /// obj is expected to be a ProductPlanItemViewModel. For any other value the constructor
        /// returns before subscribing and leaves PlanItemViewModel null, so IsWeightProduct,
        /// WeightUnitName and both commands would throw NullReferenceException.
        /// </summary>
        public PlanPrintViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            this.PageViewModel = viewModel;
            this.printSuccessHandler = PrintSuccessCallBack();
            this.printErrorHandler = PrintFailedCallBack();
            this.PlanItemViewModel = obj as ProductPlanItemViewModel;
            if (this.PlanItemViewModel == null)
                return;

            // PrintMaximum stays 1 until a confirm replaces it. Non-weight products get a weight
            // of 1, and each success event adds that weight to WeightSum.
            this.PrintMaximum = 1;
            if (!this.PlanItemViewModel.IsWeightProduct)
                this.Weight = 1;
            var eventAggregator = EventAggregatorFactory.GetInstance();
            eventAggregator.GetEvent<PubSubEvent<PrintSuccessEventArgs>>().Subscribe(printSuccessHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Subscribe(printErrorHandler);
        }

        public bool IsWeightProduct
        {
            get
            {
                return this.PlanItemViewModel.IsWeightProduct;
            }
        }

        public string WeightUnitName
        { 
            get
            {
                return this.PlanItemViewModel.UnitName;
            }
        }

        public int PrintCountSum { get; set; }


        int printCount;
        public int PrintCount
        {
            get
            {
                return this.printCount;
            }
            set
            {
                this.printCount = value;
            }
        }

        decimal weight;
        public decimal Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
                this.RaiseNotifyPropertyChanged("Weight");
            }
        }


        public int PrintMaximum { get; set; }

        /// <summary>
        /// WeightSum grows by WeightTemp once per success event. WeightTemp is captured at confirm
        /// time, so later edits to Weight do not change what is added.
        /// </summary>
        private decimal WeightSum { get; set; }
        private decimal WeightTemp { get; set; }

        bool isPrintFailed = false;
        public bool IsPrintFailed
        {
            get
            {
                return this.isPrintFailed;
            }
            set
            {
                this.isPrintFailed = value;
                this.RaiseNotifyPropertyChanged("IsPrintFailed");
            }
        }

        int printValue;
        public int PrintValue
        {
            get
            {
                return this.printValue;
            }
            set
            {
                this.printValue = value;
                this.RaiseNotifyPropertyChanged("PrintValue");
            }
        }

        /// <summary>
        /// Set by ConfirmCommand when a task is queued; CloseCommand cancels it and clears it.
        /// </summary>
        internal PrintExecutor PrintExecutor
        {
            get;
            set;
        }

        /// <summary>
        /// The number of labels one success or error event stands for: columns times rows of the
        /// label layout. It is used to advance PrintValue and PrintCountSum.
        /// </summary>
        internal int PrintQueueNumber
        {
            get;
            set;
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    bool isForceQuit = true;

                    // The user is asked only while a queued job has reported fewer than
                    // PrintMaximum labels. Declining the force quit returns with the subscriptions
                    // and the executor left as they are.
                    if (isStartPrint && this.PrintValue < this.PrintMaximum)
                    {
                        isForceQuit = LabelPricePrintHelper.AppMessageBox_ShowOKCancel(("打印机正在执行打印任务，请稍候！\n如存在异常可强制退出".Localize("Peltalin.LabelPriceTagModule")), null, "强制退出".Localize());
                        if (!isForceQuit)
                        {
                            return;
                        }
                    }

                    IEventAggregator eventAggregator = EventAggregatorFactory.GetInstance();
                    // The flush runs before unsubscribing, so the partial RFID tally of an
                    // interrupted job is still reported once.
                    FlushRfidPrintSuccessLabelCount();
                    eventAggregator.GetEvent<PubSubEvent<PrintSuccessEventArgs>>().Unsubscribe(printSuccessHandler);
                    eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Unsubscribe(printErrorHandler);

                    //强制取消打印
                    if (this.PrintExecutor != null)
                    {
                        this.PrintExecutor.CancelExecutor();
                        this.PrintExecutor = null;
                    }

                    // Totals are added even after a forced quit, so only labels already reported
                    // by success events count. Error events advance PrintValue but never these
                    // sums.
                    this.PlanItemViewModel.WeightCount += WeightSum;
                    this.PlanItemViewModel.PrintNum += PrintCountSum;

                    LabelPricePrintHelper.RunCommand(this.PageViewModel.CloseSubViewCommand, null);
                });
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // A second confirm is refused while the current job is still short of
                    // PrintMaximum. Once success or error events bring PrintValue up to the
                    // maximum, the flag is reset below.
                    if (isStartPrint && this.PrintValue < this.PrintMaximum )
                    {
                        LabelPricePrintHelper.AppMessageBox_Show("打印机正在执行打印任务，请稍候！".Localize());
                        return;
                    }

                    lock (lockPrinterPrintObj)
                    {
                        isStartPrint = false;
                    }


                    // Weight products always print one label per confirm, so Weight is validated
                    // instead of PrintCount. For example, Weight 0.5 with PrintCount 7 yields one
                    // label.
                    if (IsWeightProduct)
                    {
                        PrintCount = 1;
                        if (this.weight <= 0)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(("重量有误，请确认！".Localize()));
                            return;
                        }
                    }
                    else if (this.printCount <= 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(("打印数量不能为0，请确认！".Localize()));
                        return;
                    }

                    // PrintValue restarts at 0 and PrintMaximum takes the requested count.
                    // PrintMaximum is an auto-property, so its change notification is raised by
                    // hand.
                    this.PrintValue = 0;
                    this.PrintMaximum = this.printCount;


                    this.RaiseNotifyPropertyChanged("PrintMaximum");
                    // Re-arms the telemetry tally so each confirmed job can produce its own single
                    // report.
                    ResetRfidPrintSuccessLabelCount();

                    var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    var option = ObjectsContainer.GetObject<IUserOptionRepository>(false).Get();
                    string msg = option.GetLabelMessage();

                    // The stored template id is parsed as a 64-bit integer, and a missing setting
                    // falls back to "0". A non-numeric value makes Convert.ToInt64 throw, and this
                    // command does not catch that.
                    var defaultTemplateIdStr = systemSettingRepository.GetValue(SystemSettingKey.DEFAULT_TEMPLATE_ID, "0");
                    //长整型!!!
                    var defaultTemplateId = Convert.ToInt64(defaultTemplateIdStr);
                    var defaultTemplate = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false).GetLablePrintingTemplate(defaultTemplateId);

                    var rfidSdkModelValue = systemSettingRepository.GetValue(SystemSettingKey.RFID_PRINT_DEVICE_SDKMODEL, "");
                    RFIDPrintSDKType rfidSdkType;
                    // An empty SDK model setting means no RFID printer is configured, and all the
                    // SDK checks below are skipped.
                    if (!string.IsNullOrEmpty(rfidSdkModelValue))
                    {
                        //配置了RFID打印机，但没有配置型号或找不到型号对应信息，则不让打印
                        if (!LabelPricePrintHelper.TryGetRFIDPrintSDKType(rfidSdkModelValue, out rfidSdkType))
                        {
                            LabelPricePrintHelper.AppMessageBox_Show("Key_RFID打印机型号选择有误，无法打印，请确认！".Localize("Full", "RFID打印机型号选择有误，无法打印，请确认！"));
                            return;
                        }
                        string strDllPath = string.Empty;
                        if (!RFIDPrintProtocols.IsExistSDKDllPath(rfidSdkType, out strDllPath))
                        {
                            //宝威服务型无需DLL文件，需特殊处理提示
                            if (rfidSdkType == RFIDPrintSDKType.BaoWeiService)
                            {
                                LabelPricePrintHelper.AppMessageBox_Show("宝威打印服务未安装或未找到启动程序，无法打印，请先在标签价签设置页面下载并安装宝威打印服务。".Localize());
                            }
                            else
                            {
                                LabelPricePrintHelper.AppMessageBox_Show("Key_RFID打印机SDK未下载，无法打印，请确认！".Localize("Full", "RFID打印机SDK未下载，无法打印，请确认！"));
                            }
                            return;
                        }

                        // The occupancy check on the SDK file path applies to every model except
                        // these three.
                        if (rfidSdkType != RFIDPrintSDKType.YYZ200 && rfidSdkType != RFIDPrintSDKType.DQF && rfidSdkType != RFIDPrintSDKType.BaoWeiService)
                        {
                            if (LabelPricePrintHelper.Is0ccupied(strDllPath))
                            {
                                LabelPricePrintHelper.AppMessageBox_Show("Key_RFID打印机SDK已被占用，请重启软件！".Localize("Full", "RFID打印机SDK已被占用，请重启软件！"));
                                return;
                            }
                        }

                    }

                    // Weight and count are copied before the background request, so the lambda and
                    // the label loop use the values that passed validation.
                    WeightTemp = this.weight;
                    int tempPrintCount = this.printCount;
                    List<string> rfidEpcList = null;
                    try
                    {
                        // The lambda reports true when the service returned no list. The message
                        // is shown only when the wait helper's result is true and msg is
                        // non-empty. msg receives the service's out value, replacing the label
                        // message read earlier, and that value is later used as Remark.
                        if (WaitingWorkerThread.LockForWPF("正在获取RFID数据".Localize(), () =>
                        {
                            var request = new GeneratorRFIDCardEpcRequestModel
                            {
                                userId = SecurityContext.Account.UserIdInt,
                                productUid = PlanItemViewModel.Uid,
                                productionPlanItemId = PlanItemViewModel.PlanItemId,
                                productionPlanItemUid = PlanItemViewModel.PlanItemUid,
                                quantity = tempPrintCount
                            };
                            var svc = ObjectsContainer.GetObject<IRFIDProductBindingServices>(false);
                            rfidEpcList = svc.GeneratorRFIDCardEpc(request, out msg)?.ToList();
                            return rfidEpcList == null;
                        }, 0) && !string.IsNullOrEmpty(msg))
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(msg);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while requesting EPCs shows its message, logs the stack
                        // trace and ends the command. isStartPrint is still false, so the dialog
                        // stays usable.
                        LabelPricePrintHelper.AppMessageBox_Show(string.Format("Key_Rfid数据检查出错，原因为{0}".Localize("Full", "Rfid数据检查出错，原因为{0}"), ex.Message));
                                LoggerFactory.GetLogger().Error($"CheckPlanRFIDPrinter-ErrorStackTrace：\r\n{ex.Message}\r\n{ex.StackTrace}");
                        return;
                    }

                    // One EPC is needed per label. For example, 5 labels with only 4 EPCs returned
                    // stops here without printing.
                    if (rfidEpcList == null || rfidEpcList.Count() == 0 || rfidEpcList.Count() < printCount)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show("获取溯源码异常，请检查！".Localize());
                        return;
                    }

                    // Only the new Trolley label template goes on to print. Any other template, or
                    // none, ends the command after the EPCs have already been requested.
                    if (defaultTemplate?.specType == (int)LabelType.新装修Trolley标签)
                    {
                        var productList = new List<object>();
                        Product printPro = this.PlanItemViewModel.Product;
                        string barcode, color, rule;
                        LabelPricePrintHelper.GetProductNewAttribute(printPro, out barcode, out color, out rule);
                        // The post-decrement makes the index run from count-1 down to 0. With 3
                        // labels the models take rfidEpcList[2], [1] and [0] in that order, each
                        // with printQuantity 1.
                        while (tempPrintCount-- > 0)
                        {
                            productList.Add(new NewProductGDIPrinterTempModel
                            {
                                printQuantity = 1,
                                StoreName = SecurityContext.Account.Company,
                                ProductName = printPro.name,
                                Category = this.PlanItemViewModel.CategoryName,
                                SellPrice = printPro.sellPrice,
                                CustomerPrice = printPro.customerPrice,
                                Qty = WeightTemp,
                                Color = color,
                                Rule = rule,
                                Remark = msg,
                                P = printPro,
                                Barcode = barcode,
                                Unit = this.PlanItemViewModel.UnitName,
                                TimeOfPrint = DateTime.Now,
                                RFIDForErp = rfidEpcList[tempPrintCount],
                            });
                        }

                        var printService = PrintServiceFactory.Create();
                        //注意这里的数据读取器不能写成单例值，每次打印需新建
                        var dataReader = new GDIPrintDataReader(LabelType.国内通用标签, 0);
                        //RFID标签使用只用这种
                        dataReader.isUseRFIDPrinter = !string.IsNullOrEmpty(rfidSdkModelValue);
                        // A missing margin layout counts as 1 by 1. A layout of 2 columns and 1
                        // row gives 2, so each success event advances progress by two labels.
                        PrintQueueNumber = (dataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (dataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                        this.PrintExecutor = printService.AddPrintTaskForQueue(PrintAction.Label, productList, dataReader);

                        // When no executor is returned, isStartPrint stays false, so neither close
                        // nor confirm is blocked.
                        if (this.PrintExecutor == null) {
                            LabelPricePrintHelper.AppMessageBox_Show("Key_无可用打印机，请检查配置！".Localize("Full", "无可用打印机，请检查配置！"));
                            return;
                        }
                        // Set only after queuing succeeded. From here Close asks before quitting,
                        // and Confirm refuses until PrintValue reaches PrintMaximum.
                        lock (lockPrinterPrintObj)
                        {
                            isStartPrint = true;
                        }

                    }
                    else
                    {
                        LabelPricePrintHelper.AppMessageBox_Show("Key_请使用标签新模板进行打印！".Localize("Full", "请使用标签新模板进行打印！"));

                        return;
                    }

                });
            }
        }

        /// <summary>
        /// Receives success events from every publisher on the aggregator but acts only on the SDK
        /// RFID and RFID printer adapter types.
        /// </summary>
        Action<PrintSuccessEventArgs> PrintSuccessCallBack()
        {
            return args =>
            {
                if (args != null && (args.PrintAdapter?.PrintAdapterType == PrintAdapterType.SDKRFIDPrinter || args.PrintAdapter?.PrintAdapterType == PrintAdapterType.RFIDPrinter))
                {

                    // The telemetry tally counts only the RFIDPrinter adapter; SDK RFID successes
                    // still advance progress and bind EPCs.
                    if (args.PrintAdapter.PrintAdapterType == PrintAdapterType.RFIDPrinter)
                    {
                        AddRfidPrintSuccessLabelCount(args.PrintTask);
                    }

                    // An EPC is bound only when the task's data source is a non-empty list of
                    // template models whose first model carries a string RFIDForErp. Only that
                    // first model's EPC is used, and any other shape binds nothing for this event.
                    if (args.PrintTask.PrintDataSource is List<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplatePrintModelStruct> tempModels && tempModels?.Count > 0
                                   && tempModels.ElementAt(0).model is NewProductGDIPrinterTempModel tempModel
                                   && tempModel.RFIDForErp is string epc)
                    {
                        // The binding call runs on a background task, so the callback does not
                        // wait for it. It records the plan item and the EPC, and uses the current
                        // Weight as the quantity.
                        Task.Factory.StartNew(() =>
                        {
                            var request = new UhfRFIDProductBinding();
                            request.userId = SecurityContext.Account.UserIdInt;
                            request.rfidCardEpc = epc;
                            request.productUid = PlanItemViewModel.Uid;
                            request.rfidCardStatus = (int)RFIDCardStatus.初始状态;
                            request.createDateTime = DateTime.Now.ToLocalTime();
                            request.planItemId = PlanItemViewModel.PlanItemId;
                            request.planItemUid = PlanItemViewModel.PlanItemUid;
                            request.quantity = Weight;
                            request.rfidBindType = (int)RFIDBindType.生产计划;
                            LoggerFactory.GetLogger().InfoFormatAsync("RFID标签打印绑定EPC：source=ERPPlanPrintSuccess, productUid={0}, planItemUid={1}, planItemId={2}, epc={3}",
                                request.productUid,
                                request.planItemUid,
                                request.planItemId,
                                request.rfidCardEpc);
                            InstanceFactory.Current.GetInstance<IUhfRFIDBindingRepository>().AddBindingForERPPlan(request, true);
                        });
                    }

                    // Progress advances by the layout size, not by the task's own item count.
                    // Reaching PrintMaximum reports the RFID tally at once instead of waiting for
                    // close.
                    lock (lockPrinterPrintObj)
                    {
                        this.PrintValue += PrintQueueNumber;
                        PrintCountSum += PrintQueueNumber;
                        WeightSum += WeightTemp;

                        if (this.PrintValue >= this.PrintMaximum)
                        {
                            FlushRfidPrintSuccessLabelCount();
                        }
                    }
                }

            };
        }

        /// <summary>
        /// Adds one successful task's label count to the tally unless the tally was already
        /// reported. Exceptions are logged and never reach the printer callback.
        /// </summary>
        private void AddRfidPrintSuccessLabelCount(PrintTask printTask)
        {
            try
            {
                int count = GetRfidPrintLabelCount(printTask);
                if (count <= 0)
                {
                    return;
                }

                lock (lockRfidPrintReport)
                {
                    if (rfidPrintSuccessLabelReported)
                    {
                        return;
                    }

                    rfidPrintSuccessLabelCount += count;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFID打印成功标签数量埋点计数异常", ex);
            }
        }

        /// <summary>
        /// Sends the tally at most once per reset: inside the lock it sets the reported flag and
        /// copies the count, then builds and logs the trace event outside it. Nothing is sent while
        /// the count is zero.
        /// </summary>
        private void FlushRfidPrintSuccessLabelCount()
        {
            try
            {
                int usedLabelCount;
                lock (lockRfidPrintReport)
                {
                    if (rfidPrintSuccessLabelReported || rfidPrintSuccessLabelCount <= 0)
                    {
                        return;
                    }

                    rfidPrintSuccessLabelReported = true;
                    usedLabelCount = rfidPrintSuccessLabelCount;
                }

                var buryPint = new Dictionary<string, object>
                {
                    // 当前统计已成功打印的标签数量
                    ["usedLabelCount"] = usedLabelCount,
                    ["printerType"] = "rfid_sdk",
                    ["productTaskCount"] = 1,
                    ["printTotalCount"] = this.PrintMaximum,
                    ["channel"] = PosClientContext.ApplicationEdition
                };
                TraceLogger.Current.Log(UIdGenerator.CreateNew().ToString(), TraceEvent.RFID打印成功标签数量, buryPint, "RFID打印成功标签数量");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFID打印成功标签数量埋点上报异常", ex);
            }
        }

        private void ResetRfidPrintSuccessLabelCount()
        {
            lock (lockRfidPrintReport)
            {
                rfidPrintSuccessLabelCount = 0;
                rfidPrintSuccessLabelReported = false;
            }
        }

        /// <summary>
        /// Counts the items of the data source when it is enumerable and non-empty. Otherwise it
        /// falls back to the number of print documents, or to 1 when that is null. A list of 4
        /// models gives 4; an empty list with null documents gives 1.
        /// </summary>
        private static int GetRfidPrintLabelCount(PrintTask printTask)
        {
            if (printTask == null)
            {
                return 0;
            }

            if (printTask.PrintDataSource is System.Collections.IEnumerable dataSource)
            {
                int count = 0;
                foreach (var item in dataSource)
                { 
                    count++;
                }
                if (count > 0)
                {
                    return count;
                }
            }

            return printTask.PrintDocuments?.Count() ?? 1;
        }

        /// <summary>
        /// Treats a failed RFID task as finished for progress purposes. PrintValue still advances
        /// by the layout size so the busy guard can clear, but no count or weight totals are added.
        /// </summary>
        public Action<PrintErrorEventArgs> PrintFailedCallBack()
        {
            return args =>
            {
                if (args != null && args?.PrintAdapter != null && (args?.PrintAdapter?.PrintAdapterType == PrintAdapterType.SDKRFIDPrinter || args?.PrintAdapter?.PrintAdapterType == PrintAdapterType.RFIDPrinter))
                {
                    if (!string.IsNullOrEmpty(args.Message))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(args.Message);
                    }

                    lock (lockPrinterPrintObj)
                    {
                        this.PrintValue += PrintQueueNumber;
                        this.IsPrintFailed = true;
                    }
                }

            };
        }


        /// <summary>
        /// Flushes the tally and unsubscribes like CloseCommand, but it neither cancels the
        /// executor nor adds totals to the plan item. The reported flag stops a flush after Close
        /// from sending again.
        /// </summary>
        public void Dispose()
        {
            IEventAggregator eventAggregator = EventAggregatorFactory.GetInstance();
            FlushRfidPrintSuccessLabelCount();
            eventAggregator.GetEvent<PubSubEvent<PrintSuccessEventArgs>>().Unsubscribe(printSuccessHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Unsubscribe(printErrorHandler);
        }
    }
}
