namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

#region Codegeneration coming from MDF
	/// <summary>
	/// 配货失败单
	/// </summary>
	[Serializable]
    public class ProductAddFailOrder:BaseApiModel
	{
		/// <summary>
		/// 配货失败单uid
		/// </summary>
        public long uid { get; set; }

		/// <summary>
		/// 期望送货时间
		/// </summary>
        public DateTime? specifiedDeliveryTime { get; set; }

		/// <summary>
		/// 期望到达时间
		/// </summary>
        public DateTime? specifiedArriveTime { get; set; }

		/// <summary>
		/// 已支付金额
		/// </summary>
        public decimal? alreadyPayAmount { get; set; }

		/// <summary>
		/// 促销员uid
		/// </summary>
        public long? cashierUid { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
        public string remarks { get; set; }

		/// <summary>
		/// 目标门店userId
		/// </summary>
        public long? targetUserId { get; set; }

		/// <summary>
		/// 目标门店
		/// </summary>
        public string targetUser { get; set; }

		/// <summary>
		/// 配货模板userId
		/// </summary>
        public long? ProductRequestTemplateUserId { get; set; }

		/// <summary>
		/// 配货模板uid
		/// </summary>
        public long? ProductRequestTemplateUid { get; set; }

		/// <summary>
		/// 订单商品
		/// </summary>
        public List<ProductAddFailOrderItem> SdkProductRequestItems { get; set; }

        /// <summary>
        /// 外部单号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 本地单据号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime createOrderDatetime { get; set; }
    }

	/// <summary>
	/// 配货失败单商品
	/// </summary>
	[Serializable]
    public class ProductAddFailOrderItem : BaseApiModel
    {
		/// <summary>
		/// uid
		/// </summary>
        public long uid { get; set; }

		/// <summary>
		/// 配货失败订单uid
		/// </summary>
        public long orderUid { get; set; }

		/// <summary>
		/// 商品Uid
		/// </summary>
        public long productUid { get; set; }

		/// <summary>
		/// 数量
		/// </summary>
        public decimal quantity { get; set; }

		/// <summary>
		/// 供应商uid
		/// </summary>
        public long supplierUid { get; set; }

		/// <summary>
		/// 单位uid
		/// </summary>
        public long productUnitUid { get; set; }

		/// <summary>
		/// 单位价格
		/// </summary>
        public decimal productUnitPrice { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
        public string remark { get; set; }

		/// <summary>
		/// 条码
		/// </summary>
        public string barcode { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
        public string productName { get; set; }

		/// <summary>
		/// 配货价
		/// </summary>
        public decimal productPrice { get; set; }

		/// <summary>
		/// 采购价
		/// </summary>
        public decimal buyPrice { get; set; }

		/// <summary>
		/// 售价
		/// </summary>
        public decimal sellPrice { get; set; }

		/// <summary>
		/// 商品类型
		/// </summary>
        public string category { get; set; }

		/// <summary>
		/// 库存
		/// </summary>
        public decimal? stock { get; set; }

		/// <summary>
		/// 单位
		/// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 扩展属性4
        /// </summary>
        public string attribute4 { get; set; }
        /// <summary>
        /// 扩展属性6
        /// </summary>
        public string attribute6 { get; set; }
    }
	#endregion
}
