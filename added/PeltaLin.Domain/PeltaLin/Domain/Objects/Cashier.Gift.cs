using PeltaLin.Domain.Events;

namespace PeltaLin.Domain.Objects
{
    public partial class Cashier
    {
        /// <summary>
        /// 判断赠送双重权限: asks the cashier-manager module for the gift right (赠送商品权限, granted by
        /// unticking 禁止赠送商品, so an unset or 0 value allows it) for this product; the module also
        /// checks that the product may be given. False when refused (the module has shown why).
        /// enableChangeCashier lets another cashier authorise it.
        /// </summary>
        public bool AuthVerifyForGift(long productUid, bool enableChangeCashier)
        {
            var eventArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.CANNOTPRESENT, true, 0),
                EnableUseCashierManagerAuth = enableChangeCashier,
                ProductUId = productUid,
            };
            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            return eventArgs.IsSuccessed;
        }
    }
}
