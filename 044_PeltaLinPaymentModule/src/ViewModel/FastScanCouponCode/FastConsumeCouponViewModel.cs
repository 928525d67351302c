/*
 * Shows one third-party coupon record as a cancellable list row. The constructor copies the
 * caption, amounts and local order number from the record's common coupon item, plus cashier
 * details when a cashier is given. Cancel asks the third-party coupon service to reverse the
 * consumption using the local order number and the record's pay method code.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using PeltaLin.PaymentModule;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    public class FastConsumeCouponViewModel : FastConsumeItemViewModel
    {
        ThirdCouponInfo thirdCouponInfo;

        public FastConsumeCouponViewModel(ThirdCouponInfo thirdCouponInfo, Cashier cashier)
        {
            this.thirdCouponInfo = thirdCouponInfo;
            var commonCouponItem = thirdCouponInfo.CommonCouponItem;
            // With no common coupon item, the caption, amounts and local order number keep their
            // defaults, and Cancel then sends a null localOrderNo.
            if (commonCouponItem != null)
            {
                Caption = commonCouponItem.couponName;
                couponAmount = commonCouponItem.totalAmount;
                couponPayAmount = commonCouponItem.dealValue;
                couponDiscountAmount = commonCouponItem.discountAmount;
                localOrderNo = commonCouponItem.LocalOrderNo;
            }

            // A null cashier leaves cashier number and name null.
            if (cashier != null)
            {
                cashierNo = cashier.JobNumber;
                cashierName = cashier.Name;
            }
            // A missing consume date becomes DateTime.MinValue through GetValueOrDefault.
            consumeDate = thirdCouponInfo.ConsumeDate.GetValueOrDefault();

            Code = thirdCouponInfo.Code;
        }

        /// <summary>
        /// Read by the list view model to return the source record after cancellation and to
        /// validate it beforehand.
        /// </summary>
        public ThirdCouponInfo ThirdCouponInfo { get { return thirdCouponInfo; } }

        string localOrderNo;
        public string LocalOrderNo
        {
            get
            {
                return localOrderNo;
            }
            set
            {
                localOrderNo = value;
                RaiseNotifyPropertyChanged("LocalOrderNo");
            }
        }

        decimal couponPayAmount;
        public decimal CouponPayAmount
        {
            get
            {
                return couponPayAmount;
            }
            set
            {
                couponPayAmount = value;
                RaiseNotifyPropertyChanged("CouponPayAmount");
            }
        }

        decimal couponDiscountAmount;
        public decimal CouponDiscountAmount
        {
            get
            {
                return couponDiscountAmount;
            }
            set
            {
                couponDiscountAmount = value;
                RaiseNotifyPropertyChanged("CouponDiscountAmount");
            }
        }

        public override bool Cancel(out string msg)
        {
            ThirdPartyCouponCancelV2ResponseModel responseModel;
            // Returns the service's result and message; the response model is discarded.
            return InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>().Cancel(
                new ThirdPartyCouponCancelV2RequestModel
                {
                    localOrderNo = this.localOrderNo,
                    payMethodCode = this.thirdCouponInfo.PaymethodCode.ToString()
                }, out responseModel, out msg);
        }
    }
}
