namespace PeltaLin.Domain.Objects 
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

#region Codegeneration coming from MDF

	/// <summary>
	/// Request body for a stock return or outbound flow. Type codes for StockflowTypeNumber run 1
	/// to 11 as listed below; UpdateSellPrice = 1 updates sale prices on outbound;
	/// NoUpdateProductSupplier = 1 keeps barcode, supplier and prices on import. Numeric fields
	/// left unset go out as 0, which the receiver may read as a real value instead of "not given".
	/// </summary>
	[Serializable]
    public class StockFlowReturnRequest : BaseApiModel
    {
        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorUserId { get; set; }

        /// <summary>
        /// 目标用户Id
        /// </summary>
		public string ToUserId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 在线支付流水号
        /// </summary>
        public double Paid { get; set; }

        /// <summary>
        /// 库存流转商品集
        /// </summary>
		public List<StockFlowReturnRequestItem> StockFlowItems { get; set; }

        /// <summary>
        /// 是否需要确认
        /// </summary>
       public bool ConfirmationRequired { get; set; }

		/// <summary>
        /// 接收单据的目标用户ID
        /// </summary>
        public long NextStockFlowUserId { get; set; }
        /// <summary>
        /// 单据uid
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 出库更新商品售价 1更新
        /// </summary>
        public long UpdateSellPrice { get; set; }

        /// <summary>
        /// 创建单据员工
        /// </summary>
        public long CashierUid { get; set; }
        /// <summary>
        /// 出库类型 1销售 2盘点 3进货/退货 4损耗 5换货 6赠品 7清仓  8调拨 9盘盈  10领用  11其他
        /// </summary>
        public int StockflowTypeNumber { get; set; }

        /// <summary>
        /// 为1时 导入库存或导入连锁不更新商品条码，供货商，采购价零售价
        /// </summary>
        public int NoUpdateProductSupplier { get; set; }
    }

	/// <summary>
	/// One product line in a stock flow request. All prices and stock limits are non-nullable
	/// decimals, so an unset field is sent as 0. ProductionDate and ExpiryDate are non-nullable too
	/// and default to DateTime.MinValue when not set. IsCustomerDiscount is an int flag rather than
	/// a bool. rfidCardEpcs stays null unless filled, and the ten attribute strings are passed on
	/// unchanged.
	/// </summary>
	[Serializable]
    public class StockFlowReturnRequestItem
    {
        /// <summary>
        /// 商品ID
        /// </summary>
		public long ProductUid { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
		public string ProductName { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
		public string Barcode { get; set; }

        /// <summary>
        /// 更改库存
        /// </summary>
        public decimal UpdateStock { get; set; }



        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal SellPrice2 { get; set; }


        /// <summary>
        /// 采购价
        /// </summary>
        public decimal BuyPrice { get; set; }



        /// <summary>
        /// 客史价
        /// </summary>
        public decimal CustomerPrice { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public long SupplierUid { get; set; }
        /// <summary>
        /// 分类UID
        /// </summary>
        public long CategoryUid { get; set; }
        /// <summary>
        /// 最大库存量
        /// </summary>
        public decimal MaxStock { get; set; }
        /// <summary>
        /// 最小库存量
        /// </summary>
        public decimal MinStock { get; set; }


        /// <summary>
        /// 是否是会员价
        /// </summary>
        public int IsCustomerDiscount { get; set; }


        /// <summary>
        /// 商品计量单位
        /// </summary>
        public string ProductUnitName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 赠送转单位数量
        /// </summary>
        public decimal GiftUnitQuantity { get; set; }

        /// <summary>
        /// 换货转商品计量单位
        /// </summary>
        public string GiftProductUnitName { get; set; }

        /// <summary>
        /// 商品生产日期
        /// </summary>
        public DateTime ProductionDate { get; set; }

        /// <summary>
        /// 商品过期日期
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// 退款rfrid
        /// </summary>
        public List<string> rfidCardEpcs { get; set; }

		#region 扩展属性

		/// <summary>
        /// attribute1
        /// </summary>
        public string Attribute1 { get; set; }

        /// <summary>
        /// attribute2
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// attribute3
        /// </summary>
        public string Attribute3 { get; set; }

        /// <summary>
        /// attribute4
        /// </summary>
        public string Attribute4 { get; set; }

        /// <summary>
        /// attribute5
        /// </summary>
        public string Attribute5 { get; set; }

        /// <summary>
        /// attribute6
        /// </summary>
        public string Attribute6 { get; set; }

        /// <summary>
        /// attribute7
        /// </summary>
        public string Attribute7 { get; set; }

        /// <summary>
        /// attribute8
        /// </summary>
        public string Attribute8 { get; set; }

        /// <summary>
        /// attribute9
        /// </summary>
        public string Attribute9 { get; set; }

        /// <summary>
        /// attribute10
        /// </summary>
        public string Attribute10 { get; set; }
        #endregion
        
    }
#endregion
}
