using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// Cashier rights checks shared by the product screens. Written from its callers (held in no
    /// part): like the other modules' CashierAuthentication, it raises RequestCashierManagerEvent
    /// and returns whether the handler (the cashier-manager module) granted the right.
    /// </summary>
    internal static class ModuleMainCommon
    {
        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="enableChangeCashier">whether a manager may log in to grant the right</param>
        /// <param name="verify">权限</param>
        public static bool CashierAuthentication(bool enableChangeCashier = false, CashierAuthVerify verify = null)
        {
            long? cashierManagerUid = null;
            return CashierAuthentication(enableChangeCashier, ref cashierManagerUid, verify);
        }

        /// <summary>
        /// 权限验证; cashierManagerUid gets the uid of the manager who granted it (null when none did).
        /// </summary>
        public static bool CashierAuthentication(bool enableChangeCashier, ref long? cashierManagerUid, CashierAuthVerify verify)
        {
            var evt = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = verify,
                EnableUseCashierManagerAuth = enableChangeCashier
            };

            new RequestCashierManagerEvent().RaiseEvent(evt);

            if (evt.IsSuccessed && evt.CashierManagerUid != 0)
            {
                cashierManagerUid = evt.CashierManagerUid;
            }
            return evt.IsSuccessed;
        }
    }
}
