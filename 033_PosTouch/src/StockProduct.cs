using System;
using System.Collections.Generic;

using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;

namespace PosTouch
{
    /// <summary>
    /// Stock line item whose Subtotal is kept equal to Stock times one price. isShowBuyPrice
    /// chooses BuyPrice when true and SellPrice when false.
    /// </summary>
    [Serializable]
    public class StockProduct : Bindable
    {
        public StockProduct()
        {
            SnList = new List<string>();
        }
        /********************** 仅用于查看调价记录的产品，正常使用时不用处理 ****************************/
        /// <summary>
        /// 仅用于查看调价记录的产品，正常使用时不用处理
        /// </summary>
        public bool isShowBuyPrice { get; set; }
        /********************************** 库存上传的部分 ***********************************************/
        /// <summary>
        /// 未同步的本地ID
        /// </summary>
        public long UId { get; set; }
        /// <summary>
        /// 库存同步上传的id
        /// </summary>
        public String Barcode { get; set; }
        /// <summary>
        /// 产品名
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// 进货价
        /// </summary>
        private decimal? _buyPrice;
        /// <summary>
        /// Only updates Subtotal in buy-price mode and only when both Stock and the new value are
        /// present. Setting it to null leaves the old Subtotal in place.
        /// </summary>
        public decimal? BuyPrice
        {
            get
            {
                return _buyPrice;
            }
            set
            {
                _buyPrice = value;
                // isShowBuyPrice must be set before the prices and stock are assigned; switching
                // it afterwards does not recompute Subtotal.
                if (isShowBuyPrice)
                {
                    if (this.Stock.HasValue && value.HasValue)
                    {
                        this.Subtotal = this.Stock.Value * value.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 上次进货价
        /// </summary>
        private decimal? _lastBuyPrice;
        public decimal? LastBuyPrice
        {
            get
            {
                return _lastBuyPrice;
            }
            set
            {
                _lastBuyPrice = value;
            }
        }

        /// <summary>
        /// 销售价
        /// </summary>
        private decimal? _sellPrice;
        /// <summary>
        /// Sell-price counterpart: recomputes only when isShowBuyPrice is false. For example, Stock
        /// 4 and SellPrice 2.5 give a Subtotal of 10.
        /// </summary>
        public decimal? SellPrice
        {
            get
            {
                return _sellPrice;
            }
            set
            {
                _sellPrice = value;
                if (!isShowBuyPrice)
                {
                    if (this.Stock.HasValue && value.HasValue)
                    {
                        this.Subtotal = this.Stock.Value * value.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 库存
        /// </summary>
        private decimal? _stock;
        /// <summary>
        /// Recomputes Subtotal with whichever price the current mode uses, so assignment order does
        /// not matter once the mode is set. Whichever of stock or price is set last fills in the
        /// Subtotal.
        /// </summary>
        public decimal? Stock
        {
            get
            {
                return _stock;
            }
            set
            {
                _stock = value;
                if (isShowBuyPrice)
                {
                    //单价
                    if (this.BuyPrice.HasValue && value.HasValue)
                    {
                        this.Subtotal = this.BuyPrice.Value * value.Value;
                    }
                }
                else
                {
                    //小计
                    if (this.SellPrice.HasValue && value.HasValue)
                    {
                        this.Subtotal = this.SellPrice.Value * value.Value;
                    }
                }
            }
        } //库存
        /// <summary>
        /// 库存Sn列表
        /// </summary>
        public List<string> SnList { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public decimal? Subtotal { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public String Color { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public String Rule { get; set; }
        /// <summary>
        /// 分类
        /// </summary>
        public String Category { get; set; }
        /// <summary>
        /// 标识新旧 1表示新
        /// </summary>
        public Int32 IsNew { get; set; }
        /// <summary>
        /// 分类uid 标识它所属的“父分类”
        /// </summary>
        public long CategoryUId { get; set; }
        /// <summary>
        /// 最大库存
        /// </summary>
        public decimal? MaxStock { get; set; }
        /// <summary>
        /// 报警库存
        /// </summary>
        public decimal? MinStock { get; set; }
        /// <summary>
        /// 建议零售价
        /// </summary>
        public decimal? CustomerPrice { get; set; }
        /// <summary>
        /// 供应商id
        /// </summary>
        public long supplierId { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public String Supplier { get; set; }
        /// <summary>
        /// 单位UId
        /// </summary>
        public long UnitUId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public String Unit { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark { get; set; }
        /// <summary>
        /// 仓库uid
        /// </summary>
        public String Attribute4 { get; set; }
        /// <summary>
        /// 每箱最大数量
        /// </summary>
        public decimal? GiftUnitQuantity { get; set; }
        /// <summary>
        /// 产品
        /// </summary>
        public String Attribute6 { get; set; }
        /// <summary>
        /// 产品所属
        /// </summary>
        public Product BelongProduct { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public String ProductionDate { get; set; }
        /// <summary>
        /// 过期日期
        /// </summary>
        public String ExpiryDate { get; set; }
        /// <summary>
        /// 保质期（单位：月）
        /// </summary>
        public Int64? ShelfLife { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public String BatchNo { get; set; }
        /// <summary>
        /// 多包装中的内包装数量
        /// </summary>
        public String Attribute1 { get; set; }
        /// <summary>
        /// 每件长度
        /// </summary>
        public String Attribute2 { get; set; }
        /// <summary>
        /// 每件宽度
        /// </summary>
        public String Attribute3 { get; set; }
        /// <summary>
        /// 每件厚度
        /// </summary>
        public String Attribute5 { get; set; }
        /// <summary>
        /// 每件重量
        /// </summary>
        public String Attribute7 { get; set; }
        /// <summary>
        /// 每件体积
        /// </summary>
        public String Attribute8 { get; set; }
        /// <summary>
        /// 预留属性9
        /// </summary>
        public String Attribute9 { get; set; }
        /// <summary>
        /// 预留属性10
        /// </summary>
        public String Attribute10 { get; set; }
        /// <summary>
        /// 库位（不参与序列化和反序列化，先定义了就可以使用）
        /// </summary>
        [JsonIgnore]
        public long? RepeatProductSpecUid { get; set; }
    }
}
