using System;
using System.Collections.Generic;
using System.Linq;

using PeltaLin.UIKit.Controls;
using PosCheckout;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Carries one product and its context into the cart. Every constructor sets Product; which of
    /// quantity, coupons, pass uid or barcode gets set depends on the overload used.
    /// </summary>
    public class AddProductModel
    {
        /// <summary>
        /// 模型构造
        /// </summary>
        /// <param name="product">产品</param>
        public AddProductModel(Product product)
            : this(product, 0)
        {
        }

        /// <summary>
        /// Each model gets its own owner instance by default, so two models never share one unless
        /// a caller assigns it.
        /// </summary>
        public BaseWindowOwner Owner { get; set; } = new BaseWindowOwner();

        /// <summary>
        /// Base overload that sets only Product and Quantity. The one-argument constructor chains
        /// here with quantity 0.
        /// </summary>
        public AddProductModel(Product product, decimal qty)
        {
            Product = product;
            Quantity = qty;
        }

        /// <summary>
        /// Does not chain to the base overload; it assigns Product and Quantity itself and then
        /// adds the pass product uid.
        /// </summary>
        public AddProductModel(Product product, long? customerPassProductUid, decimal qty)
        {
            Product = product;
            Quantity = qty;
            CustomerPassProductUid = customerPassProductUid;
        }

        /// <summary>
        /// Also assigns the fields itself instead of chaining, and adds the third-party coupon.
        /// </summary>
        public AddProductModel(Product product, decimal qty, ThirdCouponInfo thirdCouponInfo)
        {
            Product = product;
            Quantity = qty;
            ThirdCouponInfo = thirdCouponInfo;
        }

        /// <summary>
        /// 构造商品模型
        /// </summary>
        /// <param name="product">产品</param>
        /// <param name="coupons">Pos系统优惠券集合</param>
        public AddProductModel(Product product, IEnumerable<PromotionCoupon> coupons)
            :this(product, coupons.Count(), coupons)
        {
        }

        /// <summary>
        /// 构造商品模型
        /// </summary>
        /// <param name="product">产品</param>
        /// <param name="qty">产品数量</param>
        /// <param name="coupons">Pos系统优惠券集合</param>
        public AddProductModel(Product product, decimal qty, IEnumerable<PromotionCoupon> coupons)
            : this(product, qty)
        {
            // Quantity stays as passed, even when it differs from the coupon count. Only the
            // coupon-only overload takes it from coupons.Count(), e.g. three coupons give quantity
            // 3, and there a null collection throws before this body runs.
            PeltaLinCoupons = coupons;
        }

        /// <summary>
        /// 构造购物车商品模型
        /// </summary>
        /// <param name="barcode">条码信息</param>
        public AddProductModel(BarcodeInfo barcode)
        {
            // A null barcode throws here.
            Product = barcode.UseProduct;
            // Quantity comes from the barcode itself, so this overload takes no separate quantity.
            Quantity = barcode.GetWeightOrQuantity();
            BarcodeInfo = barcode;
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        public long? ProductUid
        {
            // Null when Product is null. No lookup is done here.
            get => Product?.uId;
        }

        /// <summary>
        /// 产品
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 消费者PASS权益商品ID
        /// </summary>
        public long? CustomerPassProductUid { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public BarcodeInfo BarcodeInfo { get; set; }

        /// <summary>
        /// 检查AI扫描批次
        /// </summary>
        public Guid AiScanBatchId { get; set; }

        /// <summary>
        /// 禁用检查兑换商品
        /// </summary>
        public bool DisableCheckExchangeProduct { get; set; }

        /// <summary>
        /// 三方优惠券信息
        /// </summary>
        public ThirdCouponInfo ThirdCouponInfo { get; set; }

        /// <summary>
        /// Pos系统优惠券集合
        /// </summary>
        public IEnumerable<PromotionCoupon> PeltaLinCoupons { get; set; }

        /// <summary>
        /// 价格模式是一口价并且添加的是套餐是否弹出商品明细界面
        /// </summary>
        /// <remarks>点击计算时太快弹窗导致客户以为软件卡死，修改成标签和弹窗同时出来</remarks>
        public bool FixedChargePack { get; set; }

        /// <summary>
        /// 跳过打开购物车编辑弹窗
        /// </summary>
        public bool SkipRequestTicketItemEditor { get; set; }

        /// <summary>
        /// 传输结构
        /// </summary>
        public object State { get; set; }
        /// <summary>
        /// 因为当前的商品来源是正向反算价格的订单分摊商品，关联购物车价格分摊表 (当IsNeedAllocatedPrice为True时，此字段赋值而不赋值附加信息)
        /// </summary>
        public PendingOrderItemAdditionalInfoExt AdditionalInfo { get; set; }
        /// <summary>
        /// 是否需要重新获取数据
        /// </summary>
        public bool IsNeedLoadData { get; set; }
    }

    /// <summary>
    /// 添加促销组模型
    /// </summary>
    /// <remarks>通常用于重新加载促销组</remarks>
    public class AddPromotionComboGroupModel : BaseWindowOwner
    {
        /// <summary>
        /// 促销组
        /// </summary>
        public PromotionComboGroup PromotionComboGroup { get; set; }

        /// <summary>
        /// 消费者PASS权益商品ID
        /// </summary>
        public long? CustomerPassProductUid { get; set; }

        /// <summary>
        /// 三方优惠券信息
        /// </summary>
        public ThirdCouponInfo ThirdCouponInfo { get; set; }

        /// <summary>
        /// Pos系统优惠券集合
        /// </summary>
        public IEnumerable<PromotionCoupon> PeltaLinCoupons { get; set; }

        /// <summary>
        /// 是否开台商品
        /// </summary>
        public bool IsOpenTableProduct { get; set; }

        /// <summary>
        /// 组批次
        /// </summary>
        public long? GroupBatchUid { get; set; }

        /// <summary>
        /// 订单批次
        /// </summary>
        public long? OrderBatchUid { get; set; }

        /// <summary>
        /// 促销组附加信息
        /// </summary>
        public IEnumerable<IShoppingcartGroupItemAdditionalInfo> AdditionalInfos { get; internal set; }

        /// <summary>
        /// 传输结构
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// 加载数量
        /// </summary>
        public decimal Quantity { get; set; } = 1M;
    }

    /// <summary>
    /// 构建促销组请求模型
    /// </summary>
    public class BuildComboGroupRequestModel
    {
        /// <summary>
        /// 选择类型
        /// </summary>
        public int SelectType { get; set; }

        /// <summary>
        /// 三方优惠券
        /// </summary>
        public ThirdCouponInfo ThirdCouponInfo { get; set; }

        /// <summary>
        /// 是否开台商品
        /// </summary>
        public bool IsOpenTableProduct { get; set; }

        /// <summary>
        /// 订单批次
        /// </summary>
        public long? OrderBatchUid { get; set; }

        /// <summary>
        /// 促销组加入模型
        /// </summary>
        public AddPromotionComboGroupModel AddItem { get; set; }

        /// <summary>
        /// 促销组
        /// </summary>
        public TicketItemPackage TicketItemPackage { get; set; }
    }

    /// <summary>
    /// Pending-order item info with product and group batch keys added, so that items can be
    /// matched for the delta check.
    /// </summary>
    public class PendingOrderItemAdditionalInfoExt : PendingOrderItemAdditionalInfo, ICheckoutKey
    {
        /// <summary>
        /// 构造取餐号附加信息对象
        /// </summary>
        public PendingOrderItemAdditionalInfoExt()
        {
        }

        /// <summary>
        /// 套餐必选商品修改后的数量
        /// </summary>
        public PackageRequiredItemModifyQuantity PackageRequiredItemModifyQuantity { get; set; }

        /// <summary>
        /// 加入促销组附加信息
        /// </summary>
        /// <remarks>仅用于验证差量数据</remarks>
        public long GroupBatchUid { get; set; }

        /// <summary>
        /// 加入促销组附加信息
        /// </summary>
        /// <remarks>仅用于验证差量数据</remarks>
        public long ProductUid { get; set; }

        /// <summary>
        /// 请求匹配数据
        /// </summary>
        /// <returns></returns>
        public string ToMatchData()
        {
            // Joins four values with dashes. For example, product 1001 and batch 7 start the key
            // with "1001-7-", followed by the two print flags. A change in any of the four gives a
            // different key.
            return $"{ProductUid}-{GroupBatchUid}-{IsDelayedPrint}-{IsKitchenPrint}";
        }
    }
    /// <summary>
    /// 移除促销组
    /// </summary>
    public class RemovePromotionComboGroupModel : BaseWindowOwner
    {
        /// <summary>
        /// 促销组UID
        /// </summary>
        public long PromotionComboGroupUid { get; set; }

        /// <summary>
        /// 组批次
        /// </summary>
        public long GroupBatchUId { get; set; }

        /// <summary>
        /// 套餐
        /// </summary>
        public TicketItemStandardPackage StandardPackage { get; set; }

        /// <summary>
        /// 传输结构
        /// </summary>
        public object State { get; set; }
    }

    /// <summary>
    /// 修改促销组
    /// </summary>
    public class ModifyPromotionComboGroupModel : BaseWindowOwner
    {
        /// <summary>
        /// 促销组UID
        /// </summary>
        public long PromotionComboGroupUid { get; set; }

        /// <summary>
        /// 组批次
        /// </summary>
        public long GroupBatchUId { get; set; }

        /// <summary>
        /// 传输结构
        /// </summary>
        public object State { get; set; }
    }
}
