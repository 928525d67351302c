/*
 * Base for order operations that deduct an amount: it holds the deducted amount with change
 * notification and wraps the inherited confirm, cancel and unselect steps. Each step calls an
 * overridable hook, then keeps the page's Discounts list in step, so a confirm with a nonzero
 * amount adds this operation and an unselect removes it.
 */
using System;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 折扣/附加费操作的基类
    /// </summary>
    public class OrderDiscountOperateViewModel : OrderOperateViewModel
    {
        private decimal deductionAmount;/*抵扣的金额*/

        public OrderDiscountOperateViewModel(PaymentPageViewModel pageViewModel, Domain.Objects.PaymentCaculateContext context)
            : base(pageViewModel, context)
        {

        }


        /// <summary>
        /// 抵扣的金额
        /// </summary>
        public decimal DeductionAmount
        {
            get
            {
                return deductionAmount;
            }
            protected set
            {
                deductionAmount = value;
                RaiseNotifyPropertyChanged("DeductionAmount");
            }
        }

        /// <summary>
        /// 重新计算折扣(抵扣)金额
        /// </summary>
        public virtual void RefreshDiscount()
        {

        }

        #region "Logic Processing"

        protected override bool OnConfirm()
        {
            var isOk=OnConfirmOperate();
            if (isOk)
            {
                // A confirm that deducts nothing is turned into an unselect rather than being
                // added to Discounts.
                if (DeductionAmount == 0m)
                {
                    //当抵扣金额为0，则取消操作。
                    Unselect();
                    return isOk;
                }

                // The Contains check keeps a repeated confirm from adding this operation twice.
                if (!PaymentPageViewModel.Discounts.Contains(this))
                {
                    PaymentPageViewModel.Discounts.Add(this);
                }
            }

            return isOk;
        }

        /// <summary>
        /// 操作取消
        /// </summary>
        sealed protected override bool OnCancel()
        {

            var isOk = OnCancelOperate();
            // This check runs whether or not the hook succeeded.
            if (DeductionAmount == 0m)
            {
                //当抵扣金额为0，则取消操作。
                Unselect();
            }

            return isOk;
        }

        /// <summary>
        /// 操作删除，由用户点击界面上的X
        /// </summary>
        sealed protected override bool OnUnselect()
        {
            // The amount is zeroed before the hook runs, so the hook sees zero, and it stays zero
            // even if the hook returns false and this operation stays in Discounts.
            DeductionAmount = 0M;//该事件会触发当前模块的OnPropertyChanged事件
            
            var isOk = OnUnselectOperate();
            if (isOk)
            {
                PaymentPageViewModel.Discounts.Remove(this);
            }

            return isOk;
        }

        #endregion
        #region Virtual Method
        virtual protected bool OnConfirmOperate()
        {
            return true;
        }

        virtual protected bool OnCancelOperate()
        {
            return true;
        }

        virtual protected bool OnUnselectOperate()
        {
            return true;
        }
        #endregion
    }

    
}
