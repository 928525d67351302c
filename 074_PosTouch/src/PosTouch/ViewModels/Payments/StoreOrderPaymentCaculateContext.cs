/*
 * Submits tickets through the order manager on the UI thread and, when saving succeeds, runs
 * follow-up work for the submitted orders. SubmitTicket wraps one ticket in a list for
 * SubmitTicket_core. SubmitTicket_core calls SubmitTicket_new inside ThreadManager.OnUiThread,
 * then closes table jobs and updates data versions for the UIds picked by loadOriginalOrders. It
 * also asks the cache daemon to refresh today's newest order number and customer data. A failed
 * submit resets behindHttps and skips all of this follow-up work.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Threading;
using System.Windows;


namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    public partial class StoreOrderPaymentCaculateContext : PaymentCaculateContext , IPassProductUseable, IShoppingcartContext
    {

        public virtual bool SubmitTicket(Ticket ticket, out string msg, bool isUsingCustomerPoint = false)
        {
            return SubmitTicket_core(new List<Ticket> { ticket }, out msg, isUsingCustomerPoint);
        }

        List<long> loadOriginalOrders(List<Ticket> tickets)
        {
            List<long> ticketUidList = new List<long>();
            // Only tickets whose hangOrderTempUids is null contribute their UId: for ticket A
            // (null) and ticket B (non-null), only A's UId is returned, and an empty ticket list
            // gives an empty list.
            tickets.Where(o => o.hangOrderTempUids == null) //舊方法下來的單目前還沒確認是否有其他 !=null 的狀況
                 .ToList().ForEach(o => ticketUidList.Add(o.UId));//排除掉暫存的訂單
            return ticketUidList;
        }

        public bool SubmitTicket_core(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint = false)
        {

            // An out parameter cannot be used inside a lambda, so the message goes through this
            // local and is copied to msg afterwards.
            string tmpMsg = null;
            bool success = PeltaLin.Infrastructure.Threading.ThreadManager.OnUiThread(() =>
            {

                return SubmitTicket_new(tickets, out tmpMsg, isUsingCustomerPoint);

            }, true);


            if (success)
            {
                List<long> ticketUidList = loadOriginalOrders(tickets);

                 // These follow-up steps run only when SubmitTicket_new returned true, so a failed
                 // submit leaves table jobs and data versions untouched.
                 S2DataJobManager.Instance.CloseTabledoJob4Ticket(Cashier.Current?.Name, ticketUidList);

                AuthInfoManager.Instance.UpdateDataVersion(ticketUidList);

                CacheUpdateDaemon.Instance.NotifyUpdate(CacheType.RefreshNewestOrderTodayNumber);
                CacheUpdateDaemon.Instance.NotifyUpdate(CacheType.RefreshCustomer);
            }

            msg = tmpMsg;
            return success;
        }


        /// <summary>
        /// 提交訂單
        /// 包括保存訂單到數據庫、打印小票、順序列隊等
        /// </summary>
        /// <param name="tickets"></param>
        /// <returns></returns>
        protected virtual bool SubmitTicket_new(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint)
        {
            if (ViewController.Manager.SubmitOrder(tickets, out msg, isUsingCustomerPoint) != TicketResultStatus.Success)
            {
                // Any status other than Success replaces behindHttps with an empty list and
                // returns false, with msg as set by SubmitOrder.
                behindHttps = new List<HttpDataProvider>();
                return false;
            }
            try
            {
                if (PeltaLin.Plugin.Score.ScoreEarningManager.isScoreEnabled)
                {
                    // When scoring is on, points are awarded after the order is saved; the result
                    // of addScore does not change the submit result.
                    this.addScore();
                }
            }
            catch (Exception e)
            {
                // The order is already saved at this point, so an exception from the score step is
                // only written to debug output and the submit still reports true.
                Debug.WriteLine(e);
                return true;
            }
            return true;
        }

        public bool CanModifyOrderBill
        {
            get; set;
        }

        public IRemark Remark { get; set; }
    }
}
