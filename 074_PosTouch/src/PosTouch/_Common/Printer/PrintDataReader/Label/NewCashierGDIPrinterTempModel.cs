/*
 * Holds the values for one cashier-label print job, built by copying nearly every property of a
 * PosTouch.P.CashierLabelPrinterTempModel into a serializable object of the same shape. The only
 * constructor takes that source model, so every instance starts as a snapshot of it. Afterwards
 * each property has a public setter and can be changed without touching the source. Value-type
 * fields such as prices, quantities and dates are independent copies. The Cashier object and the
 * OutResult dictionary are shared by reference with the source model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 新的收银标签机实打模型
    /// </summary>
    [Serializable]
    public class NewCashierGDIPrinterTempModel
    {
        /// <summary>
        /// This initializer runs before the constructor body, so in any instance built by the
        /// constructor the value 1 is replaced by the source model's Index.
        /// </summary>
        public int Index { get; set; } = 1;
        /// <summary>
        /// As with Index, the constructor overwrites this 1 with the source model's Total. For
        /// example, a source with Total 3 gives 3 here.
        /// </summary>
        public int Total { get; set; } = 1;
        /// <summary>
        /// The model argument must not be null, because reading model.Cashier on the first line of
        /// the body would throw a NullReferenceException. Each assignment is a plain property copy
        /// with no conversion or checking, so empty strings, zero amounts and null dates pass
        /// through unchanged.
        /// </summary>
        public NewCashierGDIPrinterTempModel(PosTouch.P.CashierLabelPrinterTempModel model)
        {
            // Only the reference is copied, so later changes to this Cashier object's members show
            // up through both the source and this model.
            this.Cashier = model.Cashier;
            this.SN = model.SN;
            // WebOrderNo is filled from the source's SN, so right after construction it holds the
            // same string as SN. Either property can be set separately afterwards.
            this.WebOrderNo = model.SN;
            this.ProductName = model.ProductName;
            this.GuiderName = model.GuiderName;
            this.LineUp = model.LineUp;
            this.Deliver = model.Deliver;
            // Decimal amounts are value types, so this and the following price fields are
            // independent of the source once copied.
            this.TotalAmount = model.TotalAmount;
            this.Quantity = model.Quantity;
            this.SellPrice = model.SellPrice;
            this.RealPrice = model.RealPrice;
            this.CustomerPrice = model.CustomerPrice;
            this.Discount = model.Discount;
            this.ProductRemark = model.ProductRemark;
            this.Barcode = model.Barcode;
            this.GuiderUId = model.GuiderUId;
            // DateTime is a struct, so the sale time is copied by value.
            this.TimeOfSale = model.TimeOfSale;
            this.PayMethod = model.PayMethod;
            this.Unit = model.Unit;
            // The dictionary itself is shared, not cloned. Adding or removing entries, or
            // disposing one of its Image objects, affects both this model and the source model.
            this.OutResult = model.OutResult;
            this.DaySeq = model.DaySeq;
            this.Platform = model.Platform;
            // A null production date stays null here, since the nullable value is copied as it is.
            this.ProductionDate = model.ProductionDate;
            // A null shelf life is also kept as null, not turned into zero.
            this.ShelfLife = model.ShelfLife;
            // CurrentDate and ExpirationDate are already strings in the source, so whatever format
            // it used is kept unchanged.
            this.CurrentDate = model.CurrentDate;
            this.ExpirationDate = model.ExpirationDate;
            this.Attribute1 = model.Attribute1;
            this.Attribute2 = model.Attribute2;
            this.Attribute3 = model.Attribute3;
            this.Attribute4 = model.Attribute4;
            this.Attribute5 = model.Attribute5;
            this.Attribute6 = model.Attribute6;
            this.SellPrice2 = model.SellPrice2;
            this.ProductFlavor = model.ProductFlavor;
            this.Subtotal = model.Subtotal;
            this.ProductUid = model.ProductUid;         
            this.ReservationTime = model.ReservationTime;
            // The numeric delivery code is copied without translation. Its meaning follows the
            // codes listed on the DeliverType property.
            this.DeliverType = model.DeliverType;
            this.CustomerName = model.CustomerName;
            // These two assignments come last and replace the default value of 1 set by the
            // property initializers.
            this.Index = model.Index;
            this.Total = model.Total;
        }

        /// <summary>
        /// 当前收银员
        /// </summary>
        public Cashier Cashier { get; set; }
        
        /// <summary>
        /// 销售单号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// This property has no doc comment of its own. The constructor sets it from the source
        /// model's SN.
        /// </summary>
        public string WebOrderNo { get; set; }
        /// <summary>
        /// 当前商品名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 当前导购员名
        /// </summary>
        public string GuiderName { get; set; }

        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }

        /// <summary>
        /// 派送商名
        /// </summary>
        public string Deliver { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 实际销售价
        /// </summary>
        public decimal SellPrice { get; set; }

        /// <summary>
        /// 未折扣售价
        /// </summary>
        public decimal RealPrice { get; set; }

        /// <summary>
        /// 客户价格
        /// </summary>
        public decimal CustomerPrice { get; set; }

        /// <summary>
        /// 折扣总价
        /// </summary>
        public decimal DiscountPrice { get; set; }

        /// <summary>
        /// 商品折扣率
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string ProductRemark { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 导购员ID
        /// </summary>
        public long GuiderUId { get; set; }

        /// <summary>
        /// 销售时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 副条码的字典化(为方便支持多条码打标签)
        /// </summary>
        public Dictionary<string, System.Drawing.Image> OutResult { get; set; }

        /// <summary>
        /// 当日单据号
        /// </summary>
        public string DaySeq { get; set; }

        /// <summary>
        /// 平台/电商平台销售单号
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 保质期(月)
        /// </summary>
        public long? ShelfLife { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// 自定义属性1
        /// </summary>
        public string Attribute1 { get; set; }

        /// <summary>
        /// 自定义属性2
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// 自定义属性3
        /// </summary>
        public string Attribute3 { get; set; }

        /// <summary>
        /// 自定义属性4
        /// </summary>
        public string Attribute4 { get; set; }

        /// <summary>
        /// 自定义属性5
        /// </summary>
        public string Attribute5 { get; set; }

        /// <summary>
        /// 自定义属性6
        /// </summary>
        public string Attribute6 { get; set; }

        /// <summary>
        /// 商品【其他价格2】（如果为空，则默认是商品定义里面的其他价格）需求号：42925 ，新增【其他价格2】；beta 4.69 排期
        /// </summary>
        public decimal SellPrice2 { get; set; }

        /// <summary>
        /// 产品口味
        /// </summary>
        public string ProductFlavor { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public decimal Subtotal { get; set; }

        /// <summary>
        /// 产品Uid
        /// 需求号：46707-生鲜称重商品打印标签优化
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 预约自提时间
        /// </summary>
        public DateTime? ReservationTime { get; set; }

        /// <summary>
        /// 派送状态 专供外卖订单突显<0-来店自取;1-送货上门;2-到店自取;9-无配送方式;20-商米智能柜取货>
        /// </summary>
        public int DeliverType { get; set; }

        /// <summary>
        /// 配送员信息（姓名+手机号）
        /// </summary>
        public string CustomerName { get; set; }
    }
}
