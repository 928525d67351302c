/*
 * Declares cashier sign-in and permission checks. CashierSignIn takes a CashierResult and an
 * updateCashierResultState flag, which defaults to true in two of its three overloads, and returns
 * msg, nothing, or the server result. Authentication tests a set of keys and lists the failed
 * ones, or tests a single key. The current order operation name comes from pending or ticket
 * items.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
  public interface ICashierServices:IBaseServices
    {
        void UploadCashierResult();
        bool CashierSignIn(CashierResult cashierResult, out string msg, bool updateCashierResultState = true);
        void CashierSignIn(CashierResult cashierResult, bool updateCashierResultState = true);
        /// <summary>
        /// As above, also handing back the server's sign-in result.
        /// </summary>
        bool CashierSignIn(CashierResult cashierResult, out string msg, out CashierSignInApiResult result, bool updateCashierResultState);

        bool Authentication(CashierAuthVerify[] cashierAuthKeys, out IEnumerable<CashierAuthVerify> faileds);

        bool Authentication(CashierAuthKey key, bool nullIsEnable = false, long enableValue = 1);

        string GetCurrentOrderOperationName(List<PendingOrderItem> ticketItems);
        string GetCurrentOrderOperationName(List<V_TicketItem> ticketItems);
    }
}
