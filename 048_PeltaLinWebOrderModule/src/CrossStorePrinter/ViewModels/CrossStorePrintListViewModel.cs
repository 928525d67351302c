/*
 * Backs a dialog where each dish on a web order ticket is sent to its own chosen printer. The
 * constructor loads the printer list first, then builds one PrintItemViewModel per ticket item.
 * Each item starts on the first printer entry. The batch command copies one chosen printer onto
 * every item. PrintCommand then writes each item's choice into its TicketItem and sends only the
 * items with a real printer to kitchen print, logging the skipped ones. Two entries are added to
 * the printer list: a "please select" entry with UId 0 and a "do not send" entry with UId -1.
 * Every real printer is expected to have UId > 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Commands;
using PosTouch.P;

namespace PeltaLin.WebOrderModule.CrossStorePrinter.ViewModels
{
    /// <summary>
    /// 网单手动选择厨打 ViewModel
    /// 支持为每道菜品分别选择打印机
    /// </summary>
    public class CrossStorePrintListViewModel : Bindable
    {
        /// <summary>
        /// "不发送"打印机的 UId 标识
        /// </summary>
        public const long NotSendPrinterUId = -1;

        /// <summary>
        /// "请选择"占位项的名称
        /// </summary>
        public const string PleaseSelectPrinterName = "请选择";

        /// <summary>
        /// "不发送"打印机的名称
        /// </summary>
        public const string NotSendPrinterName = "不发送";

        /// <summary>
        /// 当前打印的小票（包含网单详情）
        /// </summary>
        public PrintTicket CurrentPrintTicket { get; set; }

        /// <summary>
        /// Backing fields for the bound properties whose setters raise change notifications.
        /// </summary>
        private UserPrinter _batchSelectedPrinter;
        private ObservableCollection<PrintItemViewModel> _printItemList;

        /// <summary>
        /// 初始化网单手动选择厨打 ViewModel
        /// </summary>
        public CrossStorePrintListViewModel(PrintTicket ticket)
        {
            // InitData must build UserPrinterList before items are created, because each new item
            // takes that list's first entry as its default printer.
            InitData(ticket);
            InitCommands();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(PrintTicket ticket)
        {
            // Each call replaces the ticket, the printer list and the item list, so the dialog can
            // be reloaded with a new ticket.
            CurrentPrintTicket = ticket;

            // 加载所有可用的打印机
            var userPrinterList = ObjectsContainer.GetObject<IUserPrinterRepository>().GetAll();

            // 添加"不发送"选项
            userPrinterList.Insert(0, new UserPrinter() { UId = NotSendPrinterUId, Name = NotSendPrinterName });
            // 添加"请选择"默认选项
            userPrinterList.Insert(0, new UserPrinter() { UId = 0, Name = PleaseSelectPrinterName });

            // The two inserts at index 0 give the order: "please select" first, then "do not
            // send", then the repository printers. For example, printers [A, B] become [请选择, 不发送,
            // A, B].
            UserPrinterList = new ObservableCollection<UserPrinter>(userPrinterList);

            // 初始化菜品列表
            InitPrintItemList(ticket);
        }

        /// <summary>
        /// 初始化打印项列表
        /// </summary>
        private void InitPrintItemList(PrintTicket ticket)
        {
            // Built locally and assigned once, so the PrintItemList setter raises its
            // notifications a single time.
            var itemList = new ObservableCollection<PrintItemViewModel>();
            // A null ticket or item list gives an empty list. This hides the batch button and
            // makes PrintCommand send nothing.
            if (ticket?.TicketItems != null)
            {
                foreach (var item in ticket.TicketItems)
                {
                    // The default printer is the "please select" entry (UId 0). An untouched item
                    // is therefore neither sent nor logged as "do not send".
                    var printItemViewModel = new PrintItemViewModel
                    {
                        ProductName = item.Name,
                        Quantity = item.Quantity,
                        TicketItem = item,
                        SelectedPrinter = UserPrinterList?.FirstOrDefault()
                    };

                    // 获取菜品属性
                    printItemViewModel.Attributes = GetItemAttributes(item);

                    itemList.Add(printItemViewModel);
                }
            }
            // Assigning through the property also refreshes ShowBatchSetPrinterButton.
            PrintItemList = itemList;
        }

        /// <summary>
        /// 获取菜品属性列表
        /// </summary>
        private ObservableCollection<string> GetItemAttributes(TicketItem item)
        {
            // Builds display strings for an item's attributes. Attributes with an empty name are
            // skipped.
            var attrs = new ObservableCollection<string>();
            var productAttributes = item.GetProductAttributes();
            if (productAttributes != null)
            {
                foreach (var attr in productAttributes)
                {
                    if (!string.IsNullOrEmpty(attr.attributeName))
                    {
                        var attrText = attr.attributeName;
                        // 如果有价格则绑定价格
                        if (attr.discountPrice != null && attr.discountPrice > 0)
                        {
                            // A positive discountPrice wins. For example, name "加糖" with
                            // discountPrice 2 gives "加糖￥2".
                            attrText += $"￥{attr.discountPrice}";
                        }
                        // 如果数值类的附加属性则绑定附加的数值
                        else if (!string.IsNullOrEmpty(attr.attributeValue) && attr.attributeValue != "0")
                        {
                            // Only checked when there is no positive discountPrice. A value of "3"
                            // gives "加糖￥3". A value that does not parse, or is not positive,
                            // leaves just the name.
                            if (decimal.TryParse(attr.attributeValue, out var attValue) && attValue > 0) {
                                attrText += $"￥{attValue}";
                            }
                        }
                        attrs.Add(attrText);
                    }
                }
            }
            return attrs;
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitCommands()
        {
            // Only the batch action is a command. Printing is started through the public
            // PrintCommand method.
            BatchSetPrinterCommand = new RelayCommand(ExecuteBatchSetPrinter);
        }

        /// <summary>
        /// 批量设置出品部命令
        /// </summary>
        private void ExecuteBatchSetPrinter()
        {
            // Ignores no selection and the "please select" entry. "Do not send" (UId -1) can still
            // be applied to every item.
            if (BatchSelectedPrinter == null || BatchSelectedPrinter.UId == 0)
                return;

            // 将选中的打印机应用到所有菜品上
            foreach (var item in PrintItemList)
            {
                // Each assignment raises that item's SelectedPrinter notification, so the per-item
                // selectors update.
                item.SelectedPrinter = BatchSelectedPrinter;
            }
        }

        #region 属性

        /// <summary>
        /// 批量设置出品部选中的打印机
        /// </summary>
        public UserPrinter BatchSelectedPrinter
        {
            get { return _batchSelectedPrinter; }
            set
            {
                _batchSelectedPrinter = value;
                RaiseNotifyPropertyChanged("BatchSelectedPrinter");
            }
        }

        /// <summary>
        /// 所有出品打印机列表
        /// </summary>
        public ObservableCollection<UserPrinter> UserPrinterList { get; set; }

        /// <summary>
        /// 菜品打印列表
        /// </summary>
        public ObservableCollection<PrintItemViewModel> PrintItemList
        {
            get { return _printItemList; }
            set
            {
                _printItemList = value;
                RaiseNotifyPropertyChanged("PrintItemList");
                // ShowBatchSetPrinterButton is derived from this list, so replacing the list also
                // notifies that property.
                RaiseNotifyPropertyChanged("ShowBatchSetPrinterButton");
            }
        }

        /// <summary>
        /// 是否显示批量出品按钮（只有多道菜品时才显示）
        /// </summary>
        public bool ShowBatchSetPrinterButton
        {
            // True only for two or more items. For one item, batch selection adds nothing.
            get { return PrintItemList != null && PrintItemList.Count > 1; }
        }

        /// <summary>
        /// 批量设置出品命令
        /// </summary>
        public ICommand BatchSetPrinterCommand { get; private set; }

        #endregion

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <returns></returns>
        public bool PrintCommand()
        {
            // Stays false unless kitchen print is actually called and reports success. Exceptions
            // are logged and also give false.
            var flag = false;

            try
            {
                // Needs a ticket with an inner Ticket and at least one item. Otherwise nothing is
                // changed on the items and false is returned.
                if (CurrentPrintTicket != null && CurrentPrintTicket.Ticket != null && PrintItemList != null && PrintItemList.Count > 0)
                {
                    foreach (var item in PrintItemList)
                    {
                        if (item?.TicketItem != null)
                        {
                            //  选择了打印机，赋值
                            if (item.SelectedPrinter != null && item.SelectedPrinter.UId > 0)
                            {
                                // Each TicketItem gets a new one-printer PrintCrossStore list.
                                // This writes to the shared TicketItem objects even if nothing is
                                // sent afterwards.
                                item.TicketItem.PrintCrossStore = new System.Collections.Generic.List<UserPrinter>() { item.SelectedPrinter };

                            }
                            // 打印机是"请选择"或"不发送"都不赋值
                            else
                            {
                                // Clears any earlier choice, so re-running after switching an item
                                // to "please select" or "do not send" leaves no old printer
                                // behind.
                                item.TicketItem.PrintCrossStore = null;
                            }
                        }
                    }

                    // 发送出品请求前，收集所有选中了打印机的菜品（需要避免“请选择”和“不发送”）
                    var needSendItems = PrintItemList
                    .Where(p => p.TicketItem != null && p.SelectedPrinter != null && p.SelectedPrinter.UId > 0)
                    .Select(p => p.TicketItem).ToList();

                    // For example, items chosen A, 不发送 and 请选择 send only the first item. The
                    // second is logged as not sent, and the third is neither sent nor logged. If
                    // no item has a real printer, nothing is sent and false is returned.
                    if (needSendItems.Count > 0)
                    {
                        // 记录不发送的菜品到日志
                        var notSendItems = PrintItemList
                            .Where(p => p.TicketItem != null && p.SelectedPrinter != null && p.SelectedPrinter.UId == NotSendPrinterUId)
                            .Select(p => new { p.ProductName, p.Quantity }).ToList();
                        if (notSendItems.Count > 0)
                        {
                            // Logs cashier, skipped dishes and the whole ticket as JSON, so the
                            // log entry can be large.
                            LoggerFactory.GetLogger().DebugAsync($"网单手动选择厨打-不发送菜品：收银员：{SecurityContext.Cashier.Name} ;NotSendItems={notSendItems.ToJson()}，CurrentPrintTicket={CurrentPrintTicket.ToJson()}");
                        }
                        // 记录选择的菜品的打印机到日志
                        LoggerFactory.GetLogger().DebugAsync($"网单手动选择厨打- 收银员：{SecurityContext.Cashier.Name} ;PrintItemList={PrintItemList.Select(p=>new { p.ProductName,PrinterName= p.SelectedPrinter?.Name }).ToList().ToJson()}，CurrentPrintTicket={CurrentPrintTicket.ToJson()}");


                        // The controller is disposed right after the single AddToKitchenPrint
                        // call.
                        using (var kic = new KitchenDisplayController())
                        {
                            // Only the filtered items are passed, not the ticket's full item list,
                            // and they are marked Confirmed.
                            flag = kic.AddToKitchenPrint(CurrentPrintTicket.Ticket, needSendItems, KitchenOrderState.Confirmed);
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers only see the false return value.
                LoggerFactory.GetLogger().ErrorAsync("网单手动选择厨打-失败：", ex);
            }

            return flag;
        }
    }
}
