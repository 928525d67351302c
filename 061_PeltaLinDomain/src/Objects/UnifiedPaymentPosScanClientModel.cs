/*
 * Request and response shapes for a payment where a code is scanned from the customer, plus the
 * discount model that comes back with it. The request carries the bill, payment channels and
 * products; the response carries statuses, amounts and a PaymentDiscount. PaymentDiscount keeps
 * its details as the JSON string discountInfo and parses it lazily into discount products,
 * vouchers or cash coupon items, caching each parse in its own field. GetPaymentDiscounts then
 * turns it into ticket discount entries according to type, using the paid products when the
 * discount covers the whole order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request for a scan payment: code carries the scanned value, and payChannelInfos lists
    /// channels that each carry their own code, payAmount and paymethodCode.
    /// </summary>
    public class UnifiedPaymentPosScanClientRequestModel : BasePayApiModel
    {
        public object paymentId { get; set; }

        public UnifiedPaymentOrderInfo billInfo { get; set; }

        public IEnumerable<UnifiedPaymentPayChannel> payChannelInfos { get; set; }

        public decimal totalAmount { get; set; }

        public bool toHeader { get; set; }

        public string paymethod { get; set; }

        public string businessType { get; set; }

        public int? paymethodCode { get; set; }

        public string code { get; set; }

        public string extraData { get; set; }

        public object extParams { get; set; }

        public string cashierNumber { get; set; }

        /// <summary>
        /// 现金卷核销用户码
        /// </summary>
        public Int64? customerUid { get; set; }

        public IEnumerable<PaymentProduct> products { get; set; }

        public IEnumerable<PromotionComboGroupInfo> promotionComboGroupInfos { get; set; }

        public string body { get; set; }
    }

    /// <summary>
    /// One payment channel within a request; inputCode can be set only from inside this assembly,
    /// while the other fields are public to set.
    /// </summary>
    public class UnifiedPaymentPayChannel
    {
        public string code { get; set; }

        public decimal payAmount { get; set; }

        public int paymethodCode { get; set; }


        public string inputCode { get; internal set; }
    }


    /// <summary>
    /// Identifies the bill being paid: its serial number, ticket and order ids, order type and
    /// optional customer.
    /// </summary>
    public class UnifiedPaymentOrderInfo
    {
        public string remark { get; set; }
        public string sn { get; set; }
        public long ticketUid { get; set; }
        public long orderUid { get; set; }

        /// <summary>
        /// ref: PaymentOrderType
        /// </summary>
        public int orderType { get; set; }

        public long? customerUid { get; set; }
    }

    /// <summary>
    /// Result of a scan payment: status codes, amounts received from the buyer and the third party,
    /// confirmation flags, and any discount and vouchers applied.
    /// </summary>
    public class UnifiedPaymentPosScanClientResponseModel
    {

        public string message { get; set; }

        public int bizStatus { get; set; }

        public int payStatus { get; set; }

        public int? paymentCode { get; set; }

        public bool userPaying { get; set; }

        public string paymentType { get; set; }

        public string errorCode { get; set; }

        public string externalOrderNo { get; set; }

        public decimal? receiptAmount { get; set; }

        public decimal? thirdPartReceiptAmount { get; set; }

        public decimal? buyerPayAmount { get; set; }

        public string localOrderNo { get; set; }

        public string thirdPartUserId { get; set; }

        public int confirmType { get; set; }

        public bool needConfirm { get; set; }

        /// <summary>
        /// Discount reported with the payment; GetPaymentDiscounts turns it into ticket discount
        /// entries.
        /// </summary>
        public PaymentDiscount discountDetail { get; set; }

        public IEnumerable<VoucherInfo> voucherInfos { get; set; }

        public PaymentResponseExt ext { get; set; }
    }

    public class PaymentDiscount
    {
        /// <summary>
        /// Backing field shared by DiscountProducts and GetDiscountInfo; once it is set either way,
        /// discountInfo is no longer parsed for the goods shape.
        /// </summary>
        IEnumerable<PaymentDiscountProduct> discountInfoObj;
        /// <summary>
        /// Cache for GetVouchers, kept only after a parse returns a non-null value.
        /// </summary>
        IEnumerable<Voucher> _vouchers;
        /// <summary>
        /// Cache for GetCashCouponPayItem, kept only when parsing yields at least one item.
        /// </summary>
        IEnumerable<TicketAddRequestModel.TicketCashCouponPayItem> cashCouponPayItems;
        public string type { get; set; }
        public decimal extAmount { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// JSON text that GetDiscountInfo, GetVouchers and GetCashCouponPayItem each parse into a
        /// different shape; GetPaymentDiscounts reads the first for goods and the second for
        /// voucher_info.
        /// </summary>
        public string discountInfo { get; set; }

        /// <summary>
        /// Every entry it returns has type goods. The goods type gives one entry with the parsed
        /// products, voucher_info gives one entry per voucher, all_order gives one entry built from
        /// the paid products, and any other type gives an empty list. Product lists are ordered by
        /// promotionComboGroupUId, highest first.
        /// </summary>
        public IEnumerable<TicketPaymentDiscount> GetPaymentDiscounts(IEnumerable<PaymentProduct> paymentProducts)
        {
            var doList = new List<TicketPaymentDiscount>();
            // In this branch discountInfo must parse to a list, because a null from
            // GetDiscountInfo makes OrderByDescending throw ArgumentNullException.
            if (type == "goods")
            {
                //优惠项关联的商品信息
                var paymentDiscountProducts = GetDiscountInfo().OrderByDescending(o => o.promotionComboGroupUId).ToList();
                doList.Add(new TicketPaymentDiscount() { type = "goods", discountAmount = discountAmount, discountType = discountType, discountCode = discountCode, discountGroupName = discountGroupName, discountName = discountName, Products = paymentDiscountProducts, discountTimes = discountTimes });
            }
            else if (type == "voucher_info")
            {
                // A missing or unparsable voucher list yields no entries instead of an error.
                var vouchers = GetVouchers() ?? new List<Voucher>();
                //加入多张现金券优化使用
                foreach (var voucher in vouchers)
                {
                    // A voucher with no goodDiscountInfos gets an empty product list.
                    var paymentDiscountProducts = (voucher.goodDiscountInfos ?? Enumerable.Empty<PaymentDiscountProduct>()).OrderByDescending(o => o.promotionComboGroupUId).ToList();
                    // Each voucher supplies its own discountAmount, while code, names, type and
                    // times come from this discount; vouchers of 5 and 3 give two entries, with
                    // amounts 5 and 3.
                    doList.Add(new TicketPaymentDiscount() { type = "goods", discountAmount = voucher.discountAmount, discountType = this.discountType, discountCode = discountCode, discountGroupName = discountGroupName, discountName = discountName, Products = paymentDiscountProducts, discountTimes = discountTimes });
                }
            }
            else if (type == "all_order")
            {
                //将订单商品转换为具有优惠分组信息的商品列表
                var tempProducts = new List<PaymentDiscountProduct>();
                // A null paymentProducts still produces one entry, with an empty product list.
                if (paymentProducts != null)
                {
                    foreach (var item in paymentProducts)
                    {
                        // Copies only barcode, group ids and quantity; productUid, BatchAddUid and
                        // discountAmount stay unset.
                        tempProducts.Add(new PaymentDiscountProduct { barcode = item.barcode, promotionComboGroupBatchUid = item.promotionComboGroupBatchUid, promotionComboGroupUId = item.promotionComboGroupUId, quantity = item.quantity });
                    }
                }
                var paymentDiscountProducts = tempProducts.OrderByDescending(o => o.promotionComboGroupUId).ToList();
                doList.Add(new TicketPaymentDiscount() { type = "goods", discountAmount = discountAmount, discountType = discountType, discountCode = discountCode, discountGroupName = discountGroupName, discountName = discountName, Products = paymentDiscountProducts, discountTimes = discountTimes });
            }
            return doList;
        }

        public decimal discountAmount { get; set; }
        public string discountType { get; set; }
        public string discountCode { get; set; }
        public string discountGroupName { get; set; }
        public string discountName { get; set; }
        public int? discountTimes { get; set; }

        public List<ThirdPartyCouponAssignInfoAndDiscountInfo> ThirdPartyCouponAssignInfos { get; set; }

        /// <summary>
        /// Writes the same field that GetDiscountInfo caches into, so assigning it replaces what
        /// the JSON would have given.
        /// </summary>
        public IEnumerable<PaymentDiscountProduct> DiscountProducts { get { return discountInfoObj; } set { discountInfoObj = value; } }

        public decimal bookAmount { get; set; }

        /// <summary>
        /// The coupon's business amount (its discount plus its book amount).
        /// </summary>
        public decimal couponBusiAmount { get; set; }

        /// <summary>
        /// Parses discountInfo on first use and caches the result. A null result is not cached, so
        /// the next call parses again; once a value is cached, later changes to discountInfo are
        /// ignored.
        /// </summary>
        public IEnumerable<PaymentDiscountProduct> GetDiscountInfo()
        {
            if (discountInfoObj == null)
                discountInfoObj = Infrastructure.Data.JsonHelper.ToObject<IEnumerable<PaymentDiscountProduct>>(discountInfo);
            return discountInfoObj;
        }

        /// <summary>
        /// Same lazy parse as GetDiscountInfo but into vouchers, cached in its own field.
        /// </summary>
        public IEnumerable<Voucher> GetVouchers()
        {
            if (_vouchers == null)
                _vouchers = Infrastructure.Data.JsonHelper.ToObject<IEnumerable<Voucher>>(discountInfo);
            return _vouchers;
        }

        /// <summary>
        /// Parses discountInfo as TicketCashCouponPayItem and maps each item to the ticket model,
        /// renaming the total, used and unused amounts to cashCouponAmount, cashCouponUseAmount and
        /// cashCouponUnUseAmount. Returns null when nothing parses or the list is empty, and only a
        /// non-empty result is cached.
        /// </summary>
        public IEnumerable<TicketAddRequestModel.TicketCashCouponPayItem> GetCashCouponPayItem()
        {
            if (cashCouponPayItems == null)
            {

                var cashCouponPayItem = Infrastructure.Data.JsonHelper.ToObject<IEnumerable<TicketCashCouponPayItem>>(discountInfo);
                if (cashCouponPayItem != null && cashCouponPayItem.Count() > 0)
                {
                    var cashCouponPayItemlist = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                    foreach (var item in cashCouponPayItem)
                    {
                        cashCouponPayItemlist.Add(new TicketAddRequestModel.TicketCashCouponPayItem()
                        {
                            cashCouponAmount = item.cashCouponTotalAmount,
                            cashCouponUseAmount = item.cashCouponUseTotalAmount,
                            cashCouponUnUseAmount = item.cashCouponUnUseTotalAmount,
                            cashCouponCodeSellPrice = item.cashCouponCodeSellPrice,
                            cashCouponName = item.cashCouponName,
                            cashCouponCode = item.cashCouponCode,
                            cashCouponGroupName = item.cashCouponGroupName,
                        });
                    }
                    cashCouponPayItems = cashCouponPayItemlist;
                }
            }
            return cashCouponPayItems;
        }



    }

    /// <summary>
    /// 优惠券模型结构体
    /// </summary>
    public class Voucher
    {
        /// <summary>
        /// 优惠券唯一标识
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 优惠标识名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 优惠额度
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 折扣金额或折扣率
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 优惠券使用金额
        /// </summary>
        public decimal cashCouponUseTotalAmount { get; set; }
        /// <summary>
        /// 优惠券余额
        /// </summary>
        public decimal cashCouponUnUseTotalAmount { get; set; }
        /// <summary>
        /// 优惠券出售价格
        /// </summary>
        public decimal cashCouponCodeSellPrice { get; set; }

        public string cashCouponGroupName { get; set; }

        /// <summary>
        /// 优惠项关联的商品信息
        /// </summary>
        public IEnumerable<PaymentDiscountProduct> goodDiscountInfos { get; set; }
    }


    /// <summary>
    /// A product a discount applies to: barcode, optional id, promotion combo group and batch ids,
    /// and quantity; GetPaymentDiscounts sorts lists of these by promotionComboGroupUId.
    /// </summary>
    public class PaymentDiscountProduct
    {
        public long? productUid { get; set; }
        public string barcode { get; set; }
        public long promotionComboGroupUId { get; set; }
        public string promotionComboGroupBatchUid { get; set; }
        public decimal quantity { get; set; }
        public long? BatchAddUid { get; set; }
        //部分退款及订单退款对应的优惠金额
        public decimal? discountAmount { get; set; }

    }





    /// <summary>
    /// Shape of discountInfo as read by GetCashCouponPayItem; its field names differ from those of
    /// the ticket model it maps into.
    /// </summary>
    public class TicketCashCouponPayItem
    {
        /// <summary>
        /// 优惠券总金额
        /// </summary>
        public decimal cashCouponTotalAmount { get; set; }
        /// <summary>
        /// 优惠券使用金额
        /// </summary>
        public decimal cashCouponUseTotalAmount { get; set; }
        /// <summary>
        /// 优惠券余额
        /// </summary>
        public decimal cashCouponUnUseTotalAmount { get; set; }
        /// <summary>
        /// 优惠券出售价格
        /// </summary>
        public decimal cashCouponCodeSellPrice { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string cashCouponName { get; set; }
        /// <summary>
        /// 使用的现金卷组名
        /// </summary>
        public string cashCouponGroupName { get; set; }
        /// <summary>
        /// 优惠券Code
        /// </summary>
        public string cashCouponCode { get; set; }
    }

    /// <summary>
    /// Extra response data; balance is kept as text, so numeric use needs parsing.
    /// </summary>
    public class PaymentResponseExt
    {
        public string balance { get; set; }
    }
}
