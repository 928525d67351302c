/*
 * Builds the request body that saves a hung order, packing it into a HangOrderTemp whose details
 * field holds the order serialized as JSON. One constructor wraps a local hang order and its items
 * as a V1 record. The other turns an online pending order and its table status into a V2 record:
 * it works out service fees, whether further discounts may run, the amount still unpaid and a
 * status code. It sets the computed unpaid amount on the pending order itself, and takes its
 * service-fee, pending-order and coupon repositories from the object container along the way.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{

    [Serializable]
    class SaveHangOrderRequestModel : BaseApiModel
    {

        /// <summary>
        /// The parameterless constructor leaves hangOrderTemp null.
        /// </summary>
        public SaveHangOrderRequestModel() { }
        /// <summary>
        /// hangorder must not be null, because its fields are read directly; hangOrderParams may be
        /// null. The order number is HangOrderNo only for an ExtendHangOrder, and otherwise the
        /// order's WebOrderNO. The status always starts at 0.
        /// </summary>
        public SaveHangOrderRequestModel(Owner vUser, HangOrder hangorder, System.Collections.Generic.List<HangOrderItem> hangorderItems, HangOrderParams hangOrderParams)
            : base(vUser)
        {
            hangOrderTemp = new HangOrderTemp()
            {
                uid = hangorder.UId,
                details = new HangOrderContent() { HangOrderItems = hangorderItems, Order = hangorder }.ToJson(),
                hangTime = System.DateTime.Now,
                orderNo = hangOrderParams != null && hangOrderParams.HangOrderType == EnumHangOrderType.ExtendHangOrder ? hangOrderParams.HangOrderNo : hangorder.WebOrderNO,
                status = 0,
                tableNo = hangorder.TableUId,
                hostExtensionVersion = "V1"
            };
        }
        /// <summary>
        /// When pendingOrderExtend or its Order is null, nothing is set and hangOrderTemp stays
        /// null.
        /// </summary>
        public SaveHangOrderRequestModel(Owner vUser, PendingOrderExtend pendingOrderExtend,TableStatus tableStatus)
            : base(vUser)
        {
            if (pendingOrderExtend != null && pendingOrderExtend.Order != null)
            {
                // The raw source number is the default display number; only Meituan orders replace
                // it below.
                string orderNo = pendingOrderExtend.Order.SourceNumber;
                if (pendingOrderExtend.Order.SourceType == PendingOrderSourceType.Meituan && !string.IsNullOrEmpty(pendingOrderExtend.Order.SourceNumber))
                {
                    //美团外卖 SourceNumber=yyyyyyy,xxxxxx 取，xxxxxx的值作为显示号
                    var splitSourceNumbers = pendingOrderExtend.Order.SourceNumber.Split(',');
                    if (splitSourceNumbers != null && splitSourceNumbers.Count() > 0)
                    {
                        // Takes the last comma-separated segment, so "111,222" gives "222". With
                        // no comma, the whole value is kept.
                        orderNo = splitSourceNumbers[splitSourceNumbers.Length - 1];
                    }
                }
                PendingOrderContent orderContent = PendingOrderContent.CreateForOnlineHangOrder(pendingOrderExtend, tableStatus);

                #region 服务费相关

                // The sum of all service-fee entries. It is subtracted both from the content's
                // fee-free total and from the amount still to pay. Example: TotalAmount 100 with
                // fees 6 and 4 gives serviceFee 10 and TotalAmountWithoutServiceFee 90.
                decimal serviceFee = 0;
                if (pendingOrderExtend.Order.ServiceFeeInfos != null && pendingOrderExtend.Order.ServiceFeeInfos.Count > 0)
                {
                    var serviceFeeRepository = ObjectsContainer.GetObject<IServiceFeeRepository>();
                    serviceFee = pendingOrderExtend.Order.ServiceFeeInfos.Sum(t => t.ServiceFee);
                    orderContent.TotalAmountWithoutServiceFee = orderContent.Order.TotalAmount - serviceFee;
                    orderContent.ServiceFeeInfos = pendingOrderExtend.Order.ServiceFeeInfos;
                    // Configs are fetched by table uid and matched to fee entries where Uid equals
                    // ServiceFeeUid. Entries with no matching config keep their existing
                    // ServiceFeeType.
                    var serviceFeeConfigs = serviceFeeRepository.GetUserServiceFeeConfigsByTableUid(pendingOrderExtend.Order.TableUid);
                    if (serviceFeeConfigs != null && serviceFeeConfigs.Count() > 0)
                    {
                        foreach (var item in orderContent.ServiceFeeInfos)
                        {
                            var serViceFeeInfo = serviceFeeConfigs.FirstOrDefault(T => T.Uid == item.ServiceFeeUid);
                            if (serViceFeeInfo != null)
                            {
                                item.ServiceFeeType = serViceFeeInfo.FeeType;
                            }
                        }
                    }
                    
                }
                else
                {
                    

                    // With no service-fee entries, the fee-free total equals the full total and
                    // serviceFee stays 0.
                    orderContent.TotalAmountWithoutServiceFee = orderContent.Order.TotalAmount;
                }
                //订单总折扣类型是否有除协议折扣外的其他折扣
                var executeDiscount = true;
                // Discounts stay executable unless an item's DiscountDetails JSON holds an entry
                // whose type is not CUSTOMER_DISCOUNT; the first such item ends the scan. Items
                // with empty details or an empty list leave the flag true.
                foreach(var item in pendingOrderExtend.Items)
                {
                    if (!string.IsNullOrEmpty(item.DiscountDetails))
                    {
                        var details = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<System.Collections.Generic.List<TicketItemDiscountDetail>>(item.DiscountDetails);
                        if (details != null && details.Count > 0)
                        {
                            if (details.Any(T => T.discountType != "CUSTOMER_DISCOUNT"))
                            {
                                executeDiscount = false;
                                break;
                            }
                        }
                    }
                }
                orderContent.EnableExecuteDiscount = executeDiscount;
                #endregion
                // 20 marks a rejected or untraded order. It only survives when nothing remains to
                // pay, because a positive balance resets it to 0 below.
                var status = (pendingOrderExtend.Order.State == PendingOrderState.Rejected || pendingOrderExtend.Order.State == PendingOrderState.UnTraded) ? 20 : 0;
                // Example: a total of 100, a service fee of 10 and nothing paid on an ordered
                // table give 90, so status becomes 0 and OnlineUnpaidAmount becomes 90.
                var realNeedPayAmount = GetRealNeedPayTotalAmount(pendingOrderExtend, tableStatus) - serviceFee;
                if (realNeedPayAmount > 0)
                {
                    status = 0;
                    pendingOrderExtend.Order.OnlineUnpaidAmount = realNeedPayAmount;
                }
                else
                {
                    // A zero or negative balance is stored as 0.
                    pendingOrderExtend.Order.OnlineUnpaidAmount = 0;
                }
                //判断是否有多次支付
                var pendingOrderPayments = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendingOrderPaymentsByTableStatusUids(new List<long> { tableStatus.Uid });
                if (pendingOrderPayments != null && pendingOrderPayments.Any())
                {
                    orderContent.PendingOrderPayments = pendingOrderPayments;
                    orderContent.MultiPaymentModeAllowOnlinePay = true;//混合支付，继续支付
                    // Example: an unpaid amount of 90 with payments of 30 leaves 60; payments of
                    // 120 leave 0.
                    var paymentAmount = pendingOrderPayments.Sum(T => T.Amount);
                    // Payments already recorded are deducted from the unpaid amount; the result is
                    // clamped at zero.
                    if (paymentAmount > 0 && pendingOrderExtend.Order.OnlineUnpaidAmount.HasValue)
                        pendingOrderExtend.Order.OnlineUnpaidAmount = Math.Max(0m, pendingOrderExtend.Order.OnlineUnpaidAmount.Value - paymentAmount);

                }
                // The status, order number and fee-adjusted content computed above all end up
                // here. tableState is always Occupied and groupUid repeats the order uid.
                hangOrderTemp = new HangOrderTemp()
                {
                    uid = pendingOrderExtend.Order.Uid,
                    details = orderContent.ToJson(),
                    hangTime = System.DateTime.Now,
                    orderNo = orderNo,
                    status = status,
                    tableNo = pendingOrderExtend.Order.TableUid + ";",//补全PosConstants.TablesProductDelimiter到线上，不处理没有关系
                    restaurantAreaUid = pendingOrderExtend.Order.RegionUid.ToString(),
                    hostExtensionVersion = "V2",
                    tableState = (int)PeltaLin.Domain.Objects.OnlineTableState.Occupied,
                    groupUid = pendingOrderExtend.Order.Uid//补全订购单uid到线上
                };
            }
        }
       
        /// <summary>
        /// Returns the amount still owed on the pending order. It is 0 without an order. It is the
        /// full TotalAmount when the table status is null, Taken, or any state other than Ordered.
        /// For Ordered, it is the total minus what has already been paid, never below 0.
        /// </summary>
        decimal GetRealNeedPayTotalAmount(PendingOrderExtend pendingOrderExtend,TableStatus tableStatus)
        {
            if (pendingOrderExtend?.Order == null)
            {
                return 0;
            }
            if (tableStatus is null)
            {
                return pendingOrderExtend.Order.TotalAmount;
            }
            if (tableStatus.Status == TableInStatus.Taken)
            {
                //账单
                return pendingOrderExtend.Order.TotalAmount;
            }
            // Any exception in the Ordered branch is swallowed, and the method falls through to
            // return the full total.
            try
            {
                if (tableStatus.Status == TableInStatus.Ordered)
                {
                    decimal alreadyPaiAmount = 0;
                    var thirdCouponInfoRepository = ObjectsContainer.GetObject<IThirdCouponInfoRepository>();

                    // A null result, including one from a missing repository through ?., is
                    // replaced with an empty list, so the checks below need no null guards.
                    var orderThirdCouponInfos = thirdCouponInfoRepository?.GetByPendingOrderUids(new List<long>() { pendingOrderExtend.Order.Uid })?.ToList();
                    if (orderThirdCouponInfos == null)
                        orderThirdCouponInfos = new List<OrderThirdCouponInfo>();
                    //订购单券抵扣的费用已经通过支付方式支付，不需要再次减去已经支付金额
                    var pendingOrderCouponCosts = thirdCouponInfoRepository?.GetPendingOrderCouponCostByPendingOrderUids(new List<long>() { pendingOrderExtend.Order.Uid })?.ToList();
                    if (pendingOrderCouponCosts == null)
                        pendingOrderCouponCosts = new List<PendingOrderCouponCost>();

                    // Coupon cost records take priority: the PaidAmount of the first record counts
                    // as the amount already paid.
                    if (pendingOrderCouponCosts.Any() == true)
                    {
                        //有券相关支付，then最据已经支付金额判断

                        var pendingOrderCouponCost = pendingOrderCouponCosts.FirstOrDefault();
                        if (pendingOrderCouponCost != null)
                            alreadyPaiAmount = pendingOrderCouponCost.PaidAmount;
                    }
                    else if (orderThirdCouponInfos.Any() == true && pendingOrderExtend.Payments != null && pendingOrderExtend.Payments.Any() == true)
                    {    //no券相关支付，存在券交费信息，根据交费信息判断已经支付金额
                        // Reached only with coupon info but no coupon cost records; the sum of the
                        // order's payments then counts as paid. With neither, nothing is deducted.
                        alreadyPaiAmount = pendingOrderExtend.Payments.Sum(T => T.Amount);
                    }
                    // Example: a total of 80 with 30 paid gives 50; with 100 paid it gives -20,
                    // which is returned as 0.
                    var needPay = pendingOrderExtend.Order.TotalAmount - alreadyPaiAmount;
                    return needPay > 0 ? needPay : 0;
                }

            }
            catch { }

            return pendingOrderExtend.Order.TotalAmount;
        }
        OnlineTableState ConvertTableState(TableInStatus tableInStatus)
        {
            OnlineTableState tableState = OnlineTableState.Empty;
            switch (tableInStatus)
            {
                case TableInStatus.Empty:
                    tableState = OnlineTableState.Empty;
                    break;
                case TableInStatus.TableUnavailable:
                    tableState = OnlineTableState.Ordered;
                    break;
                case TableInStatus.Taken:
                    tableState = OnlineTableState.Occupied;
                    break;
                case TableInStatus.Ordered:
                    tableState = OnlineTableState.Closed;
                    break;

    
            }
            return tableState;
        }

        public HangOrderTemp hangOrderTemp { get; set; }

        
    }


}
