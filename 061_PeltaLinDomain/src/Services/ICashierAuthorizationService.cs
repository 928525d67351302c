/*
 * Declares cashier authorisation. The Authorize overloads check a set of CashierAuthVerify keys,
 * each with an enableChangeCashier flag, and the ShowAuthDialog overloads take the keys to retry.
 * Overloads that pass lowestDiscount and lowestDiscountPrice by ref let the call change those
 * caller values. Those that pass modifyCashierUid by ref hand back the granting cashier. SetOwner
 * gives the service a BaseWindowOwner for its dialogs.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 权限授权验证服务
    /// </summary> 
    public interface ICashierAuthorizationService
    {
        bool Authorize(bool enableChangeCashier, params CashierAuthVerify[] cashierAuthKeys);

        bool Authorize(string msg, bool enableChangeCashier, params CashierAuthVerify[] cashierAuthKeys);

        bool Authorize(string msg, bool enableChangeCashier, 
            ref int? lowestDiscount, ref decimal? lowestDiscountPrice, params CashierAuthVerify[] cashierAuthKeys);


        // 如果不是用户自己授权，授权返回收银员UID
        bool Authorize(bool enableChangeCashier, ref long? modifyCashierUid,
            params CashierAuthVerify[] cashierAuthKeys);

        // 如果不是用户自己授权，授权返回收银员UID
        bool Authorize(string msg, bool enableChangeCashier, 
            ref int? lowestDiscount, ref decimal? lowestDiscountPrice, ref long? modifyCashierUid , params CashierAuthVerify[] cashierAuthKeys);
        void SetOwner(BaseWindowOwner owner);
        bool ShowAuthDialog(params CashierAuthVerify[] retryCashierAuths);
        bool 
            ShowAuthDialog(ref int? lowestDiscount, ref decimal? lowestDiscountPrice,
            params CashierAuthVerify[] retryCashierAuths);
        bool ShowAuthDialog(string msg, params CashierAuthVerify[] retryCashierAuths);
        bool ShowAuthDialog(string msg, ref int? lowestDiscount,
            ref decimal? lowestDiscountPrice, params CashierAuthVerify[] retryCashierAuths);
        // 如果不是用户自己授权，授权返回收银员UID
        bool ShowAuthDialog(string msg, ref int? lowestDiscount, ref decimal? lowestDiscountPrice, ref long? modifyCashierUid, params CashierAuthVerify[] retryCashierAuths);
    }
}
