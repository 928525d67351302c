/*
 * Turns coupons into a payment: scanned codes are either checked with the coupon service's Prepare
 * call or consumed at once through ScanAndConsume, depending on UseScanAndConsumeMode. In the
 * checking mode, SetCommonCoupon fills UsedCoupons, ValiateCoupon runs the service's BeforeConsume
 * pre-check, and DoPay consumes the coupons. DoPay writes the service's per-coupon results back
 * into UsedCoupons and records LocalOrderNo. BuildTicketPayment then reads that shared state to
 * build the ticket's cash-coupon lines and discount totals. PayStatus and HasPayAction track
 * progress, and ResetPayStatus returns them to their starting values for another attempt.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CommonCouponPayment : RecordPayment, ICouponCallable
    {
        public CommonCouponPayment(int payCode, string paymentName, string paymentStringId, bool useScanAndConsumeMode)
            : base(payCode, paymentName, paymentStringId)
        {
            UseScanAndConsumeMode = useScanAndConsumeMode;
        }
        
        /// <summary>
        /// Set by DoPay just before the consume call, so it stays true even when that call fails or
        /// returns nothing; only ResetPayStatus clears it.
        /// </summary>
        public bool HasPayAction { get; private set; }

        /// <summary>
        /// Holds the first non-empty order number from a successful DoPay response, or the one from
        /// a scan-and-consume result; BuildTicketPayment copies it onto the ticket.
        /// </summary>
        public string LocalOrderNo { get; set; }

        /// <summary>
        /// SetCommonCoupon replaces this list wholesale; DoPay and ValiateCoupon treat null or
        /// empty as nothing to send and return true, but BuildTicketPayment iterates it directly
        /// and needs it non-null.
        /// </summary>
        public List<CommonCoupon> UsedCoupons { get; set; }

        public CommonCoupon CurrentCoupon { get; set; }

        /// <summary>
        /// Starts from the base ticket payment and adds one cash-coupon line per coupon that
        /// carries a CommonCouponItem. Only coupons with a positive discountAmount and a non-empty
        /// discountType add discount details and count toward PaymentDiscountAmount.
        /// </summary>
        public override TicketPayment BuildTicketPayment()
        {
            var result = base.BuildTicketPayment();
            result.localOrderNo = LocalOrderNo;
            //获取优惠金额数据
            decimal couponDisAmout = 0;
            var cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
            List<TicketPaymentDiscount> ticketPaymentDiscounts = new List<TicketPaymentDiscount>();
            foreach (var couponItem in UsedCoupons)
            {
                // Null entries and entries without a CommonCouponItem add neither a discount nor a
                // cash-coupon line.
                if (couponItem!=null && couponItem.CommonCouponItem!=null)
                {
                    // Two coupons with discountAmount 5 and 0 give PaymentDiscountAmount 5 but
                    // still two cash-coupon lines.
                    if (couponItem.CommonCouponItem.discountAmount > 0 && !string.IsNullOrEmpty(couponItem.CommonCouponItem.discountType))
                    {
                        var paymentDiscount = new PaymentDiscount()
                        {
                            type = couponItem.CommonCouponItem.type,
                            discountType = couponItem.CommonCouponItem.discountType,
                            discountAmount = couponItem.CommonCouponItem.discountAmount,
                            DiscountProducts = couponItem.CommonCouponItem.DiscountInfoList
                        };
                        // Discount details come from the coupon's discount fields combined with
                        // the context's payment-platform product list.
                        ticketPaymentDiscounts.AddRange(paymentDiscount.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform)?.ToList());
                        couponDisAmout += couponItem.CommonCouponItem.discountAmount;
                    }
                    // Amounts come from the CommonCouponItem, which DoPay may have replaced with
                    // the service's consume result for that code.
                    var item = new TicketAddRequestModel.TicketCashCouponPayItem()
                    {
                        cashCouponAmount = couponItem.CommonCouponItem.totalAmount,
                        cashCouponUseAmount = couponItem.CommonCouponItem.dealValue,
                        cashCouponUnUseAmount = couponItem.CommonCouponItem.overFlowAmount,
                        cashCouponName = couponItem.CommonCouponItem.couponName,
                        cashCouponGroupName = couponItem.CommonCouponItem.couponGroupName,
                        cashCouponCode = couponItem.CommonCouponItem.couponCode,
                        cashCouponCodeSellPrice = couponItem.CommonCouponItem.actualBuyPrice
                    };
                    cashCouponPayItems.Add(item);
                }
            }
            result.ticketCashCouponPayItems = cashCouponPayItems;
            result.PaymentDiscountAmount = couponDisAmout;
            result.discountDetails = ticketPaymentDiscounts;
            // Received amount is this payment's PayAmount, not a sum over the coupons.
            result.ReceivedAmount = this.PayAmount;
            return result;
        }

        /// <summary>
        /// Always reports false; this payment offers no cancel step.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        /// <summary>
        /// Always reports false; manual completion is not handled here.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        /// <summary>
        /// Needs CurrentContext to be a PaymentCaculateContext, because the order amount and
        /// payable amount are read through that cast.
        /// </summary>
        private ConsumeCouponOrderInfo GetConsumeCouponOrder()
        {
            var context = this.CurrentContext as PaymentCaculateContext;
            return new ConsumeCouponOrderInfo()
            {
                orderNumber = context.GetOrderSN(),
                shouldReceivedMoney = context.OrderAmount,
                actualReceivedMoney = context.PayableAmount,
                productList = context.ProductsForPaymentPlatform,
                promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform
            };
        }

        /// <summary>
        /// Consumes every valid coupon in UsedCoupons in one service call. It returns true without
        /// calling the service when the list is null or empty, and sets PayStatus to Paid only when
        /// no response item failed.
        /// </summary>
        public bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (UsedCoupons != null && UsedCoupons.Count>0)
            {
                string msg;
                var service = ObjectsContainer.GetObject<ICommonCouponServices>();
                var requestModel = new CommonCouponConsumeRequestModel() { payMethodCode = GetPaymentCode().ToString() };
                requestModel.couponInfoList = new List<CouponInfo>();
                foreach (var couponItem in UsedCoupons)
                {
                    // Coupons without a code or with Quantity zero or less are left out of the
                    // request.
                    if (!string.IsNullOrEmpty(couponItem.CouponCode) && couponItem.Quantity > 0)
                    {
                        requestModel.couponInfoList.Add(new CouponInfo()
                        {
                            couponCode = couponItem.CouponCode,
                            count = couponItem.Quantity,
                            couponOrderNo = couponItem.CouponOrderNo
                        });
                    }
                }
                requestModel.consumeCouponOrderInfo = this.GetConsumeCouponOrder();
                HasPayAction = true;
                var response = service.Consume(requestModel, out msg);
                // A null or empty response returns false and leaves PayStatus unchanged.
                if (response!=null && response.Count()>0)
                {
                    string localOrderNo = null;
                    bool success = false;
                    foreach (var item in response)
                    {
                        if (item.Status == ResponseStatus.Success)
                        {
                            // Only the first non-empty order number is kept; later successful
                            // items do not overwrite it.
                            if (string.IsNullOrEmpty(localOrderNo))
                            {
                                localOrderNo = LocalOrderNo = item?.result?.localOrderNo;
                            }
                            if (item.result.prepareCouponResponseDTOs !=null)
                            {
                                foreach (var coupon in item.result.prepareCouponResponseDTOs)
                                {
                                    // Matches by code and updates only the first coupon with that
                                    // code.
                                    var c = UsedCoupons.FirstOrDefault(o => o.CouponCode == coupon.couponCode);
                                    if (c != null)
                                    {
                                        c.CommonCouponItem = coupon;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Despite its name, this flag marks that at least one item failed;
                            // each failing item's message is appended to msg.
                            success = true;
                            msg = msg + System.Environment.NewLine + item.GetMessage();
                        }
                    }
                    // Any failed item reports the combined message through the callback and
                    // returns false, even if other items succeeded.
                    if (success)
                    {
                        checkProgressCallback?.Invoke(new ProgressStep()
                        {
                            IsSuccess = false,
                            Message = "核销券失败！" + msg,
                            MessageSource = "CannelMessage"
                        });
                        LoggerFactory.GetLogger().InfoAsync(string.Format("核销券失败！OrderNO:{0}", CurrentContext?.GetOrderSN()));
                        return false;
                    }
                    else
                    {
                        PayStatus = PayStatus.Paid;
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only asks the service to prepare the code against the current products and packages; it
        /// changes no state here, and SetScanCode stores the result.
        /// </summary>
        public CommonCouponItem QueryCoupon(string inputCode, out string msg)
        {
            var service = ObjectsContainer.GetObject<ICommonCouponServices>();
            var result = service.Prepare(new CommonCouponPrepareRequestModel()
            {
                couponCode = inputCode,
                payMethodCode = GetPaymentCode().ToString(),
                paymentProducts = CurrentContext.ProductsForPaymentPlatform,
                promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform,
            }, out msg);
            return result;
        }

        /// <summary>
        /// Consumes a single code (count 1) immediately. It returns null and leaves PayStatus
        /// unchanged when the service gives nothing usable.
        /// </summary>
        public CommonCouponItem ScanAndConsume(string inputCode, out string msg)
        {
            var service = ObjectsContainer.GetObject<ICommonCouponServices>();
            var response = service.ScanAndConsume(new CommonCouponConsumeRequestModel()
            {
                payMethodCode = GetPaymentCode().ToString(),
                consumeCouponOrderInfo = GetConsumeCouponOrder(),
                couponInfoList = new List<CouponInfo>()
                {
                    new CouponInfo()
                    {
                        couponCode=inputCode,
                        count=1
                    }
                }
            }, out msg);
            CommonCouponItem couponItem = null;
            if (response != null && response.Count() > 0)
            {
                // Only the first response entry is read.
                var result = response.FirstOrDefault().result;
                // Accepted only when at least one coupon code came back and subjectAmount is
                // positive; that amount becomes the item's dealValue.
                if (result != null && result.couponCodes != null && result.couponCodes.Count > 0 && result.subjectAmount > 0)
                {
                    PayStatus = PayStatus.Paid;
                    couponItem = new CommonCouponItem(){
                        couponCode = result.couponCodes[0],
                        couponType = result.couponType,
                        couponName = result.couponName,
                        couponOrderNo = result.couponOrderNo,
                        minConsume = 1,
                        maxConsume = 1,
                        actualBuyPrice=result.actualBuyPrice,
                        originalPrice = result.originalPrice,
                        dealValue = result.subjectAmount,
                        couponEndTime = result.couponEndTime,
                        discountType = result.discountType,
                        bookAmount =result.bookAmount,
                        couponGroupName = result.couponGroupName,
                        discountAmount=result.discountAmount,
                        DiscountInfo = result.discountInfo,
                        groupSelectPackageProductList = result.groupSelectPackageProductList,
                        overFlowAmount = result.overFlowAmount,
                        packageProductList = result.packageProductList,
                        totalAmount = result.totalAmount,
                        type = result.type
                    };
                    LocalOrderNo = result.localOrderNo;
                }
            }
            return couponItem;
        }

        /// <summary>
        /// Dry run of DoPay's request through BeforeConsume, adding up dealValue and overFlowAmount
        /// over all successful items. For example, results with dealValue 30 and 20 and overflow 0
        /// and 5 give dealValue 50 and overFlowAmount 5.
        /// </summary>
        public bool ValiateCoupon(out string msg, out decimal overFlowAmount, out decimal dealValue)
        {
            msg = "";
            overFlowAmount = 0;
            dealValue = 0;
            if (UsedCoupons!=null && UsedCoupons.Count>0)
            {
                var service = (ObjectsContainer.GetObject<ICommonCouponServices>());
                var requestModel = new CommonCouponConsumeRequestModel() { payMethodCode = GetPaymentCode().ToString() };
                requestModel.couponInfoList = new List<CouponInfo>();
                foreach (var couponItem in UsedCoupons)
                {
                    if (!string.IsNullOrEmpty(couponItem.CouponCode) && couponItem.Quantity > 0)
                    {
                        requestModel.couponInfoList.Add(new CouponInfo()
                        {
                            couponCode = couponItem.CouponCode,
                            count = couponItem.Quantity,
                            couponOrderNo=couponItem.CouponOrderNo
                        }); 
                    }
                }
                requestModel.consumeCouponOrderInfo = this.GetConsumeCouponOrder();
                var response = service.BeforeConsume(requestModel);
                if (response != null && response.Count() > 0)
                {
                    bool success = true;
                    foreach (var item in response)
                    {
                        if (item.Status == ResponseStatus.Success)
                        {
                            if (item.result !=null && item.result.prepareCouponResponseDTOs !=null && item.result.prepareCouponResponseDTOs.Count > 0)
                            {
                                dealValue += item.result.prepareCouponResponseDTOs.Sum(T => T.dealValue);
                                overFlowAmount += item.result.prepareCouponResponseDTOs.Sum(T => T.overFlowAmount);
                            }
                        }
                        else
                        {
                            // A failed item makes the result false, but amounts from the
                            // successful items stay in the outputs.
                            success = false;
                            msg = msg + System.Environment.NewLine + item.GetMessage();
                        }
                    }
                    return success;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns to Paying and clears HasPayAction so DoPay can run again.
        /// </summary>
        public void ResetPayStatus()
        {
            PayStatus = PayStatus.Paying;
            HasPayAction = false;
        }

        public bool UseScanAndConsumeMode { get; set; }
        CommonCouponItem lastCouponItem { get; set; }
        /// <summary>
        /// The mode picks consuming or querying. The result, possibly null, is kept for
        /// GetLastQueryCouponItem, and success means a coupon item came back.
        /// </summary>
        public bool SetScanCode(string code, out string msg)
        {
            if (UseScanAndConsumeMode)
            {
                lastCouponItem = ScanAndConsume(code, out msg);
            }else
            {
                lastCouponItem = QueryCoupon(code,out msg);
            }
            return lastCouponItem != null;
        }

        public CommonCouponItem GetLastQueryCouponItem()
        {
            return lastCouponItem;
        }

        public bool HasCanUseCoupon()
        {
            return UsedCoupons != null && UsedCoupons.Any();
        }

        /// <summary>
        /// Clears the existing list in place; a null list stays null.
        /// </summary>
        public void ResetCoupon()
        {
            if (UsedCoupons != null)
            {
                UsedCoupons.Clear();
            }
        }

        /// <summary>
        /// Replaces UsedCoupons entirely; every entry takes qty as its Quantity, so the filters in
        /// DoPay and ValiateCoupon skip these entries when qty is zero or less.
        /// </summary>
        public bool SetCommonCoupon(IEnumerable<CommonCouponItem> coupons, int qty, out string msg)
        {
            msg = string.Empty;
            // Each wrapper keeps the original item as CommonCouponItem, which BuildTicketPayment
            // reads for amounts and names.
            UsedCoupons = coupons.Select(o => new CommonCoupon()
            {
                CommonCouponItem = o,
                CouponCode = o.couponCode,
                CouponOrderNo = o.couponOrderNo,
                CouponType = o.couponType,
                DealValue = o.dealValue,
                Quantity = qty,
                PaymethodCode = this.paymentCode
            }).ToList();
            return true;
        }
    }
}
