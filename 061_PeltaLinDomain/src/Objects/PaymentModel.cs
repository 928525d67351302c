using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 1 means paid and 2 means not yet paid. An absent field deserializes to 0, which is neither.
    /// </summary>
    public class OnlinePaymentCompleted
    {
        /// <summary>
        /// 一般用于判断单据是否支付完成
        /// 1：已经支付完成
        /// 2：还未支付完成
        /// </summary>
        public int isOnlinePaymentCompleted { get; set; }
    }
    /// <summary>
    /// 扫码确认支付密码支付请求
    /// </summary>
    public class PaymentPasswordConfirmRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 本地小票流水号
        /// </summary>
        public long ticketUid { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int paymethodCode { get; set; }

        /// <summary>
        /// 支付密码
        /// </summary>
        public string paymentPassword { get; set; }
    }

    /// <summary>
    /// 收款请求
    /// </summary>
    public class PaymentPayOnlineRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 本地小票uid
        /// </summary>
        public long ticketUid { get; set; }
        /// <summary>
        /// 收银员uid
        /// </summary>
        public long cashierUid { get; set; }
		/// <summary>
		/// 扫码支付的码
		/// </summary>
		public string code { get; set; }
        /// <summary>
        /// 总金额（不含找币） 
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int paymethodCode { get; set; }
        /// <summary>
        /// 商品信息
        /// </summary>
        public IEnumerable<PaymentProduct> products { get; set; }

        /// <summary>
        /// 促销组合信息
        /// </summary>
        public IEnumerable<PromotionComboGroupInfo> promotionComboGroupInfos { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long? customerUid { get; set; }
    }

    /// <summary>
    /// 收款响应
    /// </summary>
    public class PaymentPayOnlineResponseModel
    {
		/// <summary>
		/// 错误码
		/// </summary>
		public string errorCode { get; set; }
		/// <summary>
		/// 第三方平台订单号
		/// </summary>
		public string externalOrderNo { get; set; }
		/// <summary>
		/// posPal本地订单号（随机生成的uid）
		/// </summary>
		public string localOrderNo { get; set; }
		/// <summary>
		/// 商户实收金额
		/// </summary>
		public decimal receiptAmount { get; set; }
		/// <summary>
		/// 用户实付金额
		/// </summary>
		public decimal buyerPayAmount { get; set; }
        /// <summary>
        /// 支付优惠（仅支持各类优惠券）
        /// </summary>
        public decimal? couponFee { get; set; }
    }

    /// <summary>
    /// 支付商品信息
    /// </summary>
    public class PaymentProduct
    {
        public PaymentProduct()
        {
            // Every new instance draws a fresh uid. When this type is deserialized, the generated
            // value is replaced by the uid in the JSON if one is present.
            this.uid = UIdGenerator.CreateNew();
        }
		/// <summary>
		/// SKuID
		/// </summary>
		public long uid { get; set; }
		/// <summary>
		/// 商品描述
		/// </summary>
		public string itemDesc { get; set; }
		/// <summary>
		/// 商品UID
		/// </summary>
		public long productUid { get; set; }
		/// <summary>
		/// 商品编码
		/// </summary>
		public string barcode { get; set; }
		/// <summary>
		/// 商品名称
		/// </summary>
		public string name { get; set; }
		/// <summary>
		/// 商品数量
		/// </summary>
		public decimal quantity { get; set; }
		/// <summary>
		/// 商品单价（原价）
		/// </summary>
		public decimal price { get; set; }
		/// <summary>
		/// 金额（price*quantity）
		/// </summary>
		public decimal amount { get; set; }
        /// <summary>
        /// 第三方SKU编码（如：美团 门店SKU编码）
        /// </summary>
        public string thirdPartySkuCode { get; set; }

        /// <summary>
        /// 商品组合商品UId
        /// </summary>
        public long promotionComboGroupUId { get; set; }

        /// <summary>
        /// 促销组合商品名称
        /// </summary>
        public string promotionComboGroupName { get; set; }

        /// <summary>
        /// 促销组合商品实际价格
        /// </summary>
        public decimal promotionComboGroupPrice { get; set; }

        /// <summary>
        /// 促销组合商品明细Uid（一组促销组合，有几条明细，就需要有几条促销组合商品明细uid）
        /// </summary>
        public string promotionComboGroupBatchUid { get; set; }

        /// <summary>
        /// 组合组合商品数量（商品数量*得到的促销组合数量 的结果）
        /// </summary>
        public decimal promotionComboGroupQuantity { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonicCode { get; set; }

        /// <summary>
        /// 商品编码（美团参数集名称productNumber）
        /// </summary>
        public string productNumber { get { return barcode; } }

        /// <summary>
        /// 商品名称（美团参数集名称productName）
        /// </summary>
        public string productName { get { return name; } }

        /// <summary>
        /// 商品分类名称（美团参数集名称productCategoryName）
        /// </summary>
        public string productCategoryName { get; set; }

        /// <summary>
        /// 商品原价（美团参数集名称originalPrice）
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 商品实价（美团参数集名称nowPrice）
        /// </summary>
        public decimal nowPrice { get { return price; } }

        /// <summary>
        /// 实付价（美团参数集名称shouldReceivedMoney）
        /// </summary>
        public decimal shouldReceivedMoney { get; set; }

        /// <summary>
        /// 品项小计，不包含规格价
        /// </summary>
        public decimal originalSubtotal { get; set; }

        /// <summary>
        /// 品项小计，包含规格价（如果有规格的话）
        /// </summary>
        public decimal originalSubtotalWithAttributes { get; set; }

        /// <summary>
        /// 品项小计，不包含规格价
        /// </summary>
        public decimal subtotal { get; set; }

        /// <summary>
        /// 品项小计，包含规格价（如果有规格的话）
        /// </summary>
        public decimal subtotalWithAttributes { get; set; }

        /// <summary>
        /// 属性列表
        /// </summary>
        public IEnumerable<PaymentProductAttribute> attributeList { get; set; }

        /// <summary>
        /// 商品批次uid
        /// </summary>
        public long? BatchAddUid { get; internal set; }

        /// <summary>
        /// 构造第三方的ThirdPartyCouponProductInfo
        /// </summary>
        /// <returns>当前产品的第三方优惠券使用信息</returns>
        public ThirdPartyCouponProductInfoV2 BuildThirdPartyCouponProduct()
        {
            // The coupon-share setting is read again on every call, so a change applies to the
            // next product built.
            var userConfigRepository = Core.InstanceFactory.Current.GetInstance<Repositories.IUserConfigRepository>();
            bool isMeituanCouponNotShare = userConfigRepository.EqualsValue(UserConfigKeys.IsMeituanCouponNotShare, "1", "0");
            // With the setting on, both amounts use the original subtotals. With it off,
            // shouldReceivedMoney takes subtotal and shouldReceivedMoneyWithTaste takes
            // subtotalWithAttributes.
            var product = new ThirdPartyCouponProductInfoV2()
            {
                barcode = this.barcode,
                businessUid = this.uid,
                productName = this.name,
                productUid = this.productUid,
                quantity = this.quantity,
                batchAddUid = this.BatchAddUid,
                shouldReceivedMoney = isMeituanCouponNotShare ? originalSubtotal : subtotal,
                shouldReceivedMoneyWithTaste = isMeituanCouponNotShare ? originalSubtotalWithAttributes : subtotalWithAttributes
            };
            // A group uid of 0 means no promotion combo, and the combo fields are left unset.
            if (this.promotionComboGroupUId != 0)
            {
                product.promotionComboGroupBatchUid = this.promotionComboGroupBatchUid;
                // The int cast drops the fraction, e.g. 2.7 becomes 2.
                product.promotionComboGroupQuantity = (int)this.promotionComboGroupQuantity;
                product.promotionComboGroupUid = this.promotionComboGroupUId;
            }
            return product;
        }
    }

    /// <summary>
    /// The same combo fields as on PaymentProduct, sent once per group in the request.
    /// </summary>
    public class PromotionComboGroupInfo
    {
        /// <summary>
        /// 第三方SKU编码
        /// </summary>
        public string thirdPartySkuCode { get; set; }

        /// <summary>
        /// 促销组唯一标识
        /// </summary>
        public long promotionComboGroupUId { get; set; }

        /// <summary>
        /// 促销组合商品明细Uid（一组促销组合，有几条明细，就需要有几条促销组合商品明细uid）
        /// </summary>
        public string promotionComboGroupBatchUid { get; set; }

        /// <summary>
        /// 组合组合商品数量（商品数量*得到的促销组合数量 的结果）
        /// </summary>
        public decimal promotionComboGroupQuantity { get; set; }

        /// <summary>
        /// 促销组合商品名称
        /// </summary>
        public string promotionComboGroupName { get; set; }

        /// <summary>
        /// 促销组合商品实际价格
        /// </summary>
        public decimal promotionComboGroupPrice { get; set; }

    }
    /// <summary>
    /// 支付商品属性信息
    /// </summary>
    public class PaymentProductAttribute
    {
        /// <summary>
        /// Plain backing fields with no checks; the properties below only pass values through.
        /// </summary>
        long _uid;
        string _attributeGroup;
        string _attributeName;

		/// <summary>
		/// 属性UID
		/// </summary>
		public long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
		/// <summary>
		/// 属性分组名称
		/// </summary>
		public string attributeGroup
        {
            get { return _attributeGroup; }
            set { _attributeGroup = value; }
        }
		/// <summary>
		/// 属性名称
		/// </summary>
		public string attributeName
        {
            get { return _attributeName; }
            set { _attributeName = value; }
        }
		/// <summary>
		/// 属性分组UID
		/// </summary>
		public long packageUid { get; set; }
		/// <summary>
		/// 属性原价（会员价定制情况下，则为会员价）
		/// </summary>
		public decimal systemPrice { get; set; }
		/// <summary>
		/// 属性实价（会员价定制情况下，则为会员价）
		/// </summary>
		public decimal sellPrice { get; set; }
		/// <summary>
		/// 属性总价金额（会员价定制情况下，则为会员价）
		/// </summary>
		public decimal subtotal { get; set; }
    }

    /// <summary>
    /// 退款请求
    /// </summary>
    public class PaymentRefundRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 本地小票流水号
        /// </summary>
        public long? ticketUid { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int paymethodCode { get; set; }

        /// <summary>
        /// 云POS退款时需要传此参数
        /// </summary>
        public string webOrderNo { get; set; }

        /// <summary>
        /// 收银员uid
        /// </summary>
        public long? cashierUid { get; set; }
        /// <summary>
        /// Typed as object, so it is serialized as whatever type the caller assigns, number or
        /// string.
        /// </summary>
        public object paymentId { get; set; }
    }
    /// <summary>
    /// 撤销
    /// </summary>
    public class UnifiedPaymentCancelRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 业务订单号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 业务类型(1:代金券2:菜单3:扫码点菜4:手工开单5:自助完单6:梓祥点菜)
        /// </summary>
        public string businessType { get; set; }
        /// <summary>
        /// 支付Key
        /// </summary>
        public object paymentId { get; set; }

        /// <summary>
        /// 支付方式(1:现金;2:银行卡；3：微信;4：支付宝;5：会员支付;6:雅座;9:礼品卡;10:抹零;11:储值卡;12:线上支付;13:挂账;14:会员券支付;15:微信刷卡;16:支付宝刷卡;23:代金券;25:扫码点餐;29:购物卡;31:团购券;38:优惠;39:美团外卖;41:饿了么外卖;44:抖音外卖;46:抖音团购;47:银联闪付;48:内卡支付;49:扫码支付)
        /// </summary>
        public string paymethodCode { get; set; }


    }
}
