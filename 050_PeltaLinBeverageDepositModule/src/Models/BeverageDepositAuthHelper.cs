/*
 * Decides whether the current cashier may create, edit, apply for, confirm or take out beverage
 * deposit orders. Each Try method builds a verification descriptor from BeverageDepositAuthPolicy
 * and passes it to HasCashierAuth, which raises a RequestCashierManagerEvent with manager
 * authorization enabled. On failure the method puts a localized reason in msg; on success msg is
 * empty. CanApplyRequest and CanConfirmRequest instead query ICashierServices directly and raise
 * no event. TryApplyOrConfirmRequestWithManagerAuth combines both styles.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;

namespace PeltaLin.BeverageDepositModule.Models
{
    public static class BeverageDepositAuthHelper
    {
        public static CashierAuthVerify CreateOrderVerify()
        {
            return BeverageDepositAuthPolicy.CreateOrderVerify();
        }

        public static CashierAuthVerify EditOrderVerify()
        {
            return BeverageDepositAuthPolicy.EditOrderVerify();
        }

        public static CashierAuthVerify ApplyRequestVerify()
        {
            return BeverageDepositAuthPolicy.ApplyRequestVerify();
        }

        public static CashierAuthVerify ConfirmRequestVerify()
        {
            return BeverageDepositAuthPolicy.ConfirmRequestVerify();
        }

        public static bool TryCreateOrderWithManagerAuth(out string msg)
        {
            if (!HasCashierAuth(CreateOrderVerify()))
            {
                msg = "您没有创建酒水寄存单权限！".Localize();
                return false;
            }

            msg = string.Empty;
            return true;
        }

        public static bool TryApplyRequestWithManagerAuth(out string msg)
        {
            if (!HasCashierAuth(ApplyRequestVerify()))
            {
                msg = "您没有申请酒水寄存权限！".Localize();
                return false;
            }

            msg = string.Empty;
            return true;
        }

        public static bool TryEditOrderWithManagerAuth(out string msg)
        {
            if (!HasCashierAuth(EditOrderVerify()))
            {
                msg = "您没有修改酒水寄存单权限！".Localize();
                return false;
            }

            msg = string.Empty;
            return true;
        }

        public static bool TryTakeOutOrderWithManagerAuth(out string msg)
        {
            if (!HasCashierAuth(BeverageDepositAuthPolicy.TakeOutOrderVerify()))
            {
                msg = "您没有取出酒水权限！".Localize();
                return false;
            }

            msg = string.Empty;
            return true;
        }

        public static bool TryApplyOrConfirmRequestWithManagerAuth(out string msg)
        {
            // The || chain short-circuits in order: both direct service checks run first, and a
            // manager event is raised only if both fail. The confirm event is raised only if the
            // apply event also fails, so a user can see up to two requests before being refused.
            if (CanApplyRequest() || CanConfirmRequest() || HasCashierAuth(ApplyRequestVerify()) || HasCashierAuth(ConfirmRequestVerify()))
            {
                msg = string.Empty;
                return true;
            }

            msg = "您没有申请酒水寄存或确认酒水寄存申请单权限！".Localize();
            return false;
        }

        public static bool CanConfirmRequest()
        {
            // A missing service or any exception from resolving it or authenticating gives false,
            // so callers never see an exception from this check.
            try
            {
                var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
                return cashierServices != null && cashierServices.Authentication(CashierAuthKey.BeverageDepositConfirmRequest);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CanApplyRequest()
        {
            try
            {
                var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
                return cashierServices != null && cashierServices.Authentication(CashierAuthKey.BeverageDepositApplyRequest);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The answer is read from IsSuccessed on the same args instance after RaiseEvent returns,
        /// so the check is only correct if the event is handled synchronously.
        /// EnableUseCashierManagerAuth is set on every call.
        /// </summary>
        private static bool HasCashierAuth(CashierAuthVerify verify)
        {
            var eventArgs = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = verify,
                EnableUseCashierManagerAuth = true
            };

            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            return eventArgs.IsSuccessed;
        }
    }
}
