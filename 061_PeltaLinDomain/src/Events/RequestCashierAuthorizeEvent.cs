/*
 * Declares the cashier-authorization request event; its arguments hold the authorized Cashier and
 * a success flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestCashierAuthorizeEvent : BaseEvent<RequestCashierAuthorizeEventArgs>
    {
    }

    public class RequestCashierAuthorizeEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 授权的CashierUid
        /// </summary>
        public Cashier AuthorizedCashier { get; set; }

        public bool IsSuccessed { get; set; }
    }
}
