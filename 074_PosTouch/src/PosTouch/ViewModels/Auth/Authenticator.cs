/*
 * Requests cashier or manager authorization by raising a RequestCashierManagerEvent with a
 * filled-in args object, then reading the outcome back from that same object once RaiseEvent
 * returns. The overloads differ only in what they put in (whether manager auth is allowed, a
 * requested discount) and what they copy out through ref parameters (manager uid, lowest discount
 * limits).
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Auth
{
    public class Authenticator
    {
        /// <summary>
        /// Returns only the success flag; any uid or discount limits that handlers set on the args
        /// are dropped.
        /// </summary>
        public static bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            var ev = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(ev);
            return ev.IsSuccessed;
        }

        public static bool CashierAuthentication(bool enableChangeCashier, ref long? modifyCashierUid, CashierAuthVerify cashierAuthKey)
        {
            var ev = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(ev);
            // Copied whether or not authentication succeeded, so callers should check the return
            // value before using it.
            modifyCashierUid = ev.CashierManagerUid;
            return ev.IsSuccessed;
        }

        public static bool ShowCashierAuthDialog(CashierAuthVerify cashierAuthVerify)
        {
            // Manager authorization is always allowed here.
            return CashierAuthentication(true, cashierAuthVerify);
        }

        public static bool ShowCashierAuthDialog(decimal? requestDiscountRate, decimal? requestDiscountAmount,
            ref int? lowestDiscount, ref decimal? lowestDiscountPrice, CashierAuthVerify retryCashierAuths)
        {
            var ev = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = retryCashierAuths,
                EnableUseCashierManagerAuth = true,
                RequestDiscountAmount = requestDiscountAmount,
                RequestDiscountRate = requestDiscountRate
            };
            new RequestCashierManagerEvent().RaiseEvent(ev);
            // On failure the ref discount limits keep the values the caller passed in.
            if (ev.IsSuccessed)
            {
                lowestDiscount = ev.CashierManagerLowestDiscount;
                lowestDiscountPrice = ev.CashierManagerLowestDiscountPrice;
                return true;
            }
            return false;
        }


        public static bool ShowCashierAuthDialog(ref int? lowestDiscount,
            ref decimal? lowestDiscountPrice, CashierAuthVerify retryCashierAuths)
        {
            // Passes no requested rate or amount, so handlers see both as null.
            return ShowCashierAuthDialog(null, null, ref lowestDiscount, ref lowestDiscountPrice, retryCashierAuths);
        }
    }
}
