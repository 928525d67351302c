using System;
using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;

namespace PosTouch
{
    /// <summary>
    /// The members' product deposits (取件, 存取记录 of frmTakeDeposit): the history of a member's deposits read
    /// from the store back end (APIMethor.METHOR_QUERYDEPOSITHISTORY) and the slip of a take-out printed on the
    /// ticket printer.
    /// </summary>
    internal static class ProductDepositManager
    {
        private const int Timeout = 30000;

        /// <summary>
        /// The deposits and take-outs of the member (newest first as the back end gives them), one page of 100 from
        /// pageStart. False with the back end's message when the request fails.
        /// </summary>
        internal static bool QueryDepositHistory(Customer customer, int pageStart, out List<DepositHistory> histories, out string msg)
        {
            histories = new List<DepositHistory>();
            msg = string.Empty;
            var model = new QureyDepositHistoryModel(SecurityContext.Account)
            {
                customerUid = customer == null ? 0 : customer.UId,
                pageStart = pageStart
            };
            DepositHistoryResult result;
            try
            {
                // The store API client sends it to the store back end of the till's area (its area-domain settings).
                var services = ObjectsContainer.GetObject<IStoreApiServices>();
                Delegate cancel = null;
                result = JsonHelper.ToObject<DepositHistoryResult>(services.DoStoreApiRequestForH5(APIMethor.METHOR_QUERYDEPOSITHISTORY, JsonHelper.ToJson(model), Timeout, ref cancel));
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            if (result == null)
            {
                msg = "访问服务器失败！".Localize();
                return false;
            }
            if (result.Status != Status.success)
            {
                msg = result.GetMsg();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "未知 API 错误".Localize();
                }
                return false;
            }
            if (result.data != null)
            {
                histories = result.data;
            }
            return true;
        }

        /// <summary>
        /// Prints the slip of a take-out under title: the member, the time, each product taken with its quantity and
        /// what stays on deposit, the remark; marked as a reprint when isRetryPrint, endNote printed at its foot.
        /// </summary>
        internal static void PrintTakeOrder(string title, PeltaLin.Domain.Objects.ProductDeposit deposit, Customer customer, bool isRetryPrint, string endNote)
        {
            if (deposit == null)
            {
                return;
            }
            var template = new ProductDepositTakeTemp();
            template.SetTemplate(title, deposit, customer, isRetryPrint, endNote);
            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.None, template, new ProductDepositTakeTicketDataReader());
        }
    }
}
