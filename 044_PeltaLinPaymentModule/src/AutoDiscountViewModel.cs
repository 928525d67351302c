/*
 * Discount items that apply themselves instead of waiting for the user. InitData selects, then
 * confirms when a deduction exists, or unselects otherwise. Confirm goes through OnConfirm and the
 * overridable OnConfirmOperate. It adds the item once to PaymentPageViewModel.Discounts when the
 * deduction is nonzero, and any refusal or zero amount routes to Unselect. DepositViewModel takes
 * its deduction from the context's Deposit, except in prepayment modification and pharmacy retail
 * returns.
 */
using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 自动产生折扣
    /// </summary>
    public class AutoDiscountViewModel : OrderDiscountOperateViewModel
    {
        public AutoDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
        }

        internal override void InitData()
        {
            // DeductionAmount is tested right after this call, so the choice between Confirm and
            // Unselect depends on whatever Select leaves in it.
            this.Select(false);

            if (this.DeductionAmount > 0)
            {
                this.Confirm();
            }
            else
            {
                this.Unselect();
            }
        }

        #region 基础方法
        /// <summary>
        /// 撤销操作
        /// 流程：
        /// 1.先执行OnUnselect，如果返回false就不能执行
        /// 2.标记IsSelected为false
        /// </summary>
        /// <returns></returns>
        public sealed override bool Unselect()
        {
            var result = OnUnselect();
            // IsSelected is the inverse of OnUnselect's result, so a refused unselect leaves the
            // item selected and still effective.
            this.IsSelected = !result;
            if (result)
            {
                this.IsEffected = false;
            }
            return result;
        }
        /// <summary>
        /// 确认执行折扣
        /// 流程：
        /// 1.先执行OnConfirm,如果OnConfirm返回false，则不允许执行
        /// 2.标记IsEffected为true
        /// </summary>
        public sealed override bool Confirm()
        {
            var result = OnConfirm();
            // IsEffected mirrors the result of OnConfirm, which is already sealed below.
            this.IsEffected = result;
            return result;
        }
        /// <summary>
        /// 确认操作  
        /// 1.不存在将本身添加到PaymentPageViewModel.Discounts,如果有就直接通过
        /// </summary>
        /// <returns></returns>
        protected sealed override bool OnConfirm()
        {
            var result = this.OnConfirmOperate();
            if (result)
            {
                //判断抵扣金额是否为0，如果为0，那么撤销选择
                if (this.DeductionAmount == 0)
                {
                    this.Unselect();
                    return result;
                }
                // The Contains check keeps repeated confirms from adding the same item twice.
                if (!PaymentPageViewModel.Discounts.Contains(this))
                {
                    PaymentPageViewModel.Discounts.Add(this);
                    return result;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                //不符合则返回false
                this.Unselect();
                // On refusal the item is unselected before false is returned.
                return result;
            }
        }
        #endregion

    }
    /// <summary>
    /// 自动折扣定金
    /// </summary>
    public class DepositViewModel : AutoDiscountViewModel
    {
        public DepositViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel, context)
        {
            this.Caption = LocalizeExtensions.Localize("定金", "PeltaLin.PaymentModule");
        }

        /// <summary>
        /// Returns true only when the entrance is not excluded and the context's deposit is
        /// positive. For example, Deposit 50 gives a deduction of 50 and true, while Deposit 0
        /// gives false.
        /// </summary>
        protected override bool OnSelect()
        {
            //预收款修改商品时跳过定金抵扣
            if (this.PaymentEntrance == PaymentEntrance.PrePaymentModify || (PaymentEntrance == PaymentEntrance.RetailReturn && PosClientContext.IndustryVersion == IndustryVersion.Pharmacy))
            {
                return false;
            }

            this.DeductionAmount = Context.Deposit;

            if (this.DeductionAmount > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// In the excluded entrances DeductionAmount keeps its previous value instead of being
        /// reset.
        /// </summary>
        public override void RefreshDiscount()
        {
            //预收款修改商品时跳过定金抵扣
            if (this.PaymentEntrance == PaymentEntrance.PrePaymentModify || (PaymentEntrance == PaymentEntrance.RetailReturn && PosClientContext.IndustryVersion == IndustryVersion.Pharmacy))
            {
                return;
            }

            this.DeductionAmount = Context.Deposit;
        }



    }
}
