/*
 * Host-extension service for Chinese-food mode that hands order building and order submission to
 * the PendingManager singleton. SubmitOrders adds failure handling. On failure it logs the error
 * with the pending order uids as JSON. It also shows a message box naming the ticket of the first
 * uid and saying that the host will be retried automatically.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System.Windows.Forms;
using PeltaLin;
using PosTouch.Config;
using PosTouch.ViewModels;
using PeltaLin.Persistence;
using PeltaLin.ApplicationServices;
using PosTouch.Models;
using PeltaLin.UIKit.Controls;
using PeltaLin.HostExtension.Common;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.ProductModule;
using PeltaLin.Core;

namespace PosTouch.ViewModels.Payments.HostExtension
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    public class ChineseFoodHostExtensionService: IHostExtensionService
    {
        public bool BuildAndSubmitOrders(PeltaLin.Domain.Objects.V_Ticket ticket, PeltaLin.Domain.Objects.Customer customer, IEnumerable<TicketPayment> ticketPayments)
        {
            return PosTouch.PendingManager.Instance.BuildAndSubmitOrders(ticket, customer, ticketPayments);
        }

        /// <summary>
        /// Virtual, so a derived service can replace the submission flow.
        /// </summary>
        public virtual bool SubmitOrders(List<long> pendingOrderUids)
        {
            bool submitOk = false;
            // A null or empty list counts as already submitted and returns true without calling
            // PendingManager.
            if (pendingOrderUids != null && pendingOrderUids.Count > 0)
            {
                string errorMsg = string.Empty;
                if (!PosTouch.PendingManager.Instance.SubmitOrders(pendingOrderUids, out errorMsg))
                {
                    // Only the first uid is used to find a ticket for the message. When no ticket
                    // matches, the localized placeholder text is shown instead of a serial number.
                    Ticket ticket = ObjectsContainer.GetObject<ITicketRepository>().GetByTicketHangOrderUid(pendingOrderUids.FirstOrDefault());
                    LoggerFactory.GetLogger().Error("【主分机】提交单据至主机失败：".Localize() + errorMsg + "，失败的pendingOrderUids：".Localize() + PeltaLin.Infrastructure.Data.JsonHelper.ToJson(pendingOrderUids));
                    AppMessageBox.Show(string.Format("主机未处理{0}单据(稍后将尝试自动重新推送主机处理).{1}".Localize(), ticket?.Sn ?? "本".Localize(), errorMsg), FormStartPosition.CenterScreen);
                }
            }
            else
            {
                submitOk = true;
            }
            return submitOk;
        }
    }
}
