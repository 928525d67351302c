/*
 * Sends every item of a web order ticket to one printer the user picks. InitData loads all
 * printers and puts a "please select" placeholder at the top, which is also the starting
 * selection. PrintCommand assigns the chosen printer to each ticket item, logs the choice and
 * passes the full item list to kitchen print as Confirmed. It returns true only when that call
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// 指定网单出品（简单版）
    /// 数据库无法通过品相关联打印机，只有菜单关联打印机，需要前端告知打印机ID后端无法通过打印机关联菜单再走打印流程
    /// 目前该功能只实现了一个指定打印机出品
    /// </summary>
    public class CrossStorePrinterViewModel : Bindable
    {
        /// <summary>
        /// 当前打印的小票（包含网单详情）
        /// </summary>
        public PrintTicket CurrentPrintTicket { get; set; }

        /// <summary>
        /// 初始化 ViewModel
        /// </summary>
        public CrossStorePrinterViewModel(PrintTicket ticket)
        {
            // Unlike the per-item dialog, this class creates no commands. Printing runs only
            // through PrintCommand.
            InitData(ticket);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(PrintTicket ticket)
        {
            CurrentPrintTicket = ticket;

            // 加载所有打印机
            var userPrinterList = ObjectsContainer.GetObject<IUserPrinterRepository>().GetAll();

            // 设置默认状态
            _placeholderPrinter = new UserPrinter() { Name = "请选择" };
            // The placeholder gets no UId and is recognised later by reference. A real printer
            // with the same name or UId is never mistaken for it.
            userPrinterList.Insert(0, _placeholderPrinter);

            // 设置当前状态和可选状态列表
            CurrentUserPrinter = userPrinterList[0];
            // The list is built after the insert, so the placeholder is the first entry shown.
            UserPrinterList = new ObservableCollection<UserPrinter>(userPrinterList);
        }

        /// <summary>
        /// 所有出品打印机列表
        /// </summary>
        public ObservableCollection<UserPrinter> UserPrinterList { get; set; }

        /// <summary>
        /// 手动添加打印时，当前打印机
        /// </summary>
        public UserPrinter CurrentUserPrinter { get; set; }

        /// <summary>
        /// 默认的“请选择”项
        /// </summary>
        private UserPrinter _placeholderPrinter;

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <returns></returns>
        public bool PrintCommand()
        {
            var flag = false;

            try
            {
                // If any of these is null, or the default entry is selected, nothing is sent and false is returned.
                if (CurrentUserPrinter != null && !ReferenceEquals(CurrentUserPrinter, _placeholderPrinter) && CurrentPrintTicket != null && CurrentPrintTicket.Ticket != null && CurrentPrintTicket.TicketItems != null)
                {
                    // 根据选择的打印机给TicketItem赋值
                    foreach (var item in CurrentPrintTicket.TicketItems) {
                        // Every item gets its own new list holding the same printer, replacing any
                        // earlier PrintCrossStore value.
                        item.PrintCrossStore = new List<UserPrinter>() { CurrentUserPrinter };
                    }

                    // 记录日志
                    LoggerFactory.GetLogger().DebugAsync($"网单指定发送裱花间- 收银员：{SecurityContext.Cashier.Name} ;CurrentUserPrinter={CurrentUserPrinter.ToJson()}，CurrentPrintTicket={CurrentPrintTicket.ToJson()}");

                    using (var kic = new KitchenDisplayController())
                    {
                        // Sends all ticket items, not a filtered subset. The controller is
                        // disposed right after the call.
                        flag = kic.AddToKitchenPrint(CurrentPrintTicket.Ticket, CurrentPrintTicket.TicketItems, KitchenOrderState.Confirmed);
                    }
                }
            }
            catch (Exception ex) {
                // Exceptions are logged and swallowed, so flag stays false.
                LoggerFactory.GetLogger().ErrorAsync("网单指定发送裱花间-失败：", ex);
            }

            return flag;
        }
    }
}
