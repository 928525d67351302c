using System.Collections.Generic;
using System;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Persistence;
using PeltaLin.Domain;
using System.Collections;
using System.Data;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Drawing;
using PosTouch.P;
using PosTouch.DAL;


namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 标签打印机打印标签的时候用到的暂时性的model。
    /// </summary>
    [Serializable]
    public class NewCashierLabelPrinterTempModel
    {

        /// <summary>
        /// The default of 1 makes a single label read as "1 of 1" when the caller sets neither
        /// Index nor Total.
        /// </summary>
        public int Index { get; set; } = 1;

        /// <summary>
        /// This is the number of labels in the batch, and it defaults to 1.
        /// </summary>
        public int Total { get; set; } = 1;

        /// <summary>
        /// 当前操作员
        /// </summary>
        public Cashier Cashier { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 线上订单号
        /// </summary>
        public string WebOrderNo { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 商品简介
        /// </summary>
        public string ProductDescription { get; set; }
        /// <summary>
        /// 所属导购
        /// </summary>
        public string GuiderName { get; set; }
        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }
        /// <summary>
        /// 配送方式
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
        /// 零售价
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal RealPrice { get; set; }
        /// <summary>
        /// 会员单价
        /// </summary>
        public decimal CustomerPrice { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountPrice { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string ProductRemark { get; set; }
        /// <summary>
        /// 条码编号
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 带钱数的条码编号
        /// </summary>
        public string FullBarcode { get; set; }
        /// <summary>
        /// 导购员UId
        /// </summary>
        public long GuiderUId { get; set; }
        /// <summary>
        /// 售卖时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        public string PayMethod { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 计算结果
        /// </summary>
        public Dictionary<string, Image> OutResult { get; set; }
        /// <summary>
        /// 日流水号
        /// </summary>
        public string DaySeq { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        public long? ShelfLife { get; set; }
        /// <summary>
        /// 当前日期yyyy-MM-dd
        /// </summary>
        public string CurrentDate { get; set; }
        /// <summary>
        /// 过期日期yyyy-MM-dd
        /// </summary>
        public string ExpirationDate { get; set; }
        /// <summary>
        /// 商品属性1
        /// </summary>
        public string Attribute1 { get; set; }
        /// <summary>
        /// 商品属性2
        /// </summary>
        public string Attribute2 { get; set; }
        /// <summary>
        /// 商品属性3
        /// </summary>
        public string Attribute3 { get; set; }
        /// <summary>
        /// 商品属性4
        /// </summary>
        public string Attribute4 { get; set; }
        /// <summary>
        /// 商品属性5
        /// </summary>
        public string Attribute5 { get; set; }
        /// <summary>
        /// 商品属性6
        /// </summary>
        public string Attribute6 { get; set; }
        /// <summary>
        /// 供应链使用
        /// </summary>
        public decimal SellPrice2 { get; set; }
        /// <summary>
        /// 商品口味
        /// </summary>
        public string ProductFlavor { get; set; }
        /// <summary>
        /// 商品属性
        /// </summary>
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        /// <summary>
        /// 小计
        /// </summary>
        public decimal Subtotal { get; set; }
        /// <summary>
        /// 商品uid
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 预约时间 - 用于到指定时间取货的3班倒订单
        /// </summary>
        public DateTime? ReservationTime { get; set; }

        /// <summary>
        /// 配送方式：
        /// 0、堂食、
        /// 1、外卖配送（店外配送）。
        /// 2、零售订单
        /// 3、打包邮寄
        /// 4、邮寄到付
        /// 5、门店配送（指定时间/即时配送）
        /// 6、3班倒指定时间取货
        /// 7、到店自取
        /// 8、到店自取
        /// </summary>
        public int DeliverType { get; set; }
        /// <summary>
        /// 打印订单类型
        /// </summary>
        public int? PrintOrderType { get; set; }
        /// <summary>
        /// 客人姓名
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 小票详情uid
        /// </summary>
        public long TicketItemUid { get; set; }
        /// <summary>
        /// 显示到电子价签的错误图片中
        /// </summary>
        public long? OrderItemId { get; set; }

        /// <summary>
        /// Order remark, copied unchanged into NewCashierGDIPrinterTempModel by its constructor.
        /// </summary>
        public string OrderRemark { get; set; }
        public long TicketUid { get; set; }
    }
    /// <summary>
    /// 标签打印机商品使用的暂时性model。
    /// </summary>
    [Serializable]
    public class NewProductLabelPrinterTempModel
    {
        /// <summary>
        /// 门店名称(Label)
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 条码(BARCODE)
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 商品名称(PRODUCTNAME)
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 商品类型(Category)
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 零售价(SELLPRICE)
        /// </summary>
        public decimal? SellPrice { get; set; }

        /// <summary>
        /// 会员价(CUSTPRICE)
        /// </summary>
        public decimal? CustomerPrice { get; set; }

        /// <summary>
        /// 数量(QTY)
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 颜色(COLOR)
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 规则（商品描述）(RULE)
        /// </summary>
        public string Rule { get; set; }

        /// <summary>
        /// 打印时间(TIMEOFPRINT)
        /// </summary>
        public DateTime TimeOfPrint { get; set; }

        /// <summary>
        /// 标签备注(REMARK)
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 单位(UNIT)
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 折扣价格(DISPRICE)
        /// </summary>
        public decimal? DiscountPrice { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 当前的商品
        /// </summary>
        public Product P { get; set; }

        /// <summary>
        /// 计算结果
        /// </summary>
        public Dictionary<string, Image> OutResult { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand{ get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public List<string> LabelMaterial { get; set; }
        /// <summary>
        /// 风格
        /// </summary>
        public List<string> LabelStyle { get; set; }
        /// <summary>
        /// 季节
        /// </summary>
        public List<string> LabelSeason { get; set; }
        /// <summary>
        /// 批次标签序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 批次标签总数
        /// </summary>
        public int Total { get; set; }
    }
    /// <summary>
    /// 标签打印机打印标签的时候用到的暂时性的model。
    /// </summary>
    [Serializable]
    public class NewCashierGDIPrinterTempModel
    {

        /// <summary>
        /// This is the label's position within its batch. The constructors overwrite it from the
        /// source model, so the default only matters for a model that is never copied.
        /// </summary>
        public int Index { get; set; } = 1;

        /// <summary>
        /// This is the number of labels in the batch. The constructors overwrite it from the source
        /// model.
        /// </summary>
        public int Total { get; set; } = 1;

        /// <summary>
        /// This constructor builds the printing model from the older cashier label model. It copies
        /// the same fields, in the same order, as the overload that takes
        /// NewCashierLabelPrinterTempModel. A field added to one constructor has to be added to the
        /// other, or the two kinds of label will differ.
        /// </summary>
        public NewCashierGDIPrinterTempModel(CashierLabelPrinterTempModel model)
        {
            this.Cashier = model.Cashier;
            this.SN = model.SN;
            // An empty online order number falls back to the batch number, so every later step
            // that reads WebOrderNo sees the SN instead. For example, an in-store sale with SN set
            // and no WebOrderNo still carries a non-empty WebOrderNo here, and the order lookup
            // below runs using that SN.
            this.WebOrderNo = string.IsNullOrEmpty(model.WebOrderNo) ? model.SN : model.WebOrderNo;
            this.ProductName = model.ProductName;
            this.ProductDescription = model.ProductDescription;
            this.GuiderName = model.GuiderName;
            this.LineUp = model.LineUp;
            this.Deliver = model.Deliver;
            this.TotalAmount = model.TotalAmount;
            this.Quantity = model.Quantity;
            this.SellPrice = model.SellPrice;
            this.RealPrice = model.RealPrice;
            this.CustomerPrice = model.CustomerPrice;
            this.Discount = model.Discount;
            this.ProductRemark = model.ProductRemark;
            this.Barcode = model.Barcode;
            this.FullBarcode = model.FullBarcode;
            this.GuiderUId = model.GuiderUId;
            this.TimeOfSale = model.TimeOfSale;
            this.PayMethod = model.PayMethod;
            this.Unit = model.Unit;
            // The dictionary reference is shared, not copied. Images added to or removed from
            // OutResult through either model are visible through both.
            this.OutResult = model.OutResult;
            this.DaySeq = model.DaySeq;
            this.Platform = model.Platform;
            this.ProductionDate = model.ProductionDate;
            this.ShelfLife = model.ShelfLife;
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
            this.DeliverType = model.DeliverType;
            // An explicit print order type from the source model always wins. Only when it is null
            // is the type derived from the delivery text, the delivery type, the platform and the
            // source's own WebOrderNo. That value is read before the SN fallback above, so the
            // helper can receive an empty order number even when this model's WebOrderNo is not
            // empty.
            this.PrintOrderType = model.PrintOrderType != null ? model.PrintOrderType : LabelPrintOrderTypeHelper.GetPrintOrderType(model.Deliver, model.DeliverType, model.Platform, model.WebOrderNo);
            this.CustomerName = model.CustomerName;
            // These lines overwrite the defaults of 1 for Index and Total with the source's
            // values. A source that left them at 0 therefore yields 0 here as well.
            this.Index = model.Index;
            this.Total = model.Total;
            this.TicketItemUid = model.TicketItemUid;
            this.TicketUid = model.TicketUid;
            // The same attribute sequence instance is shared with the source model. Nothing here
            // copies or enumerates it.
            this.ProductAttributes = model.ProductAttributes;
            OrderItemId = model.OrderItemId;
            OrderRemark = model.OrderRemark;
            //如果网络订单号不是空，那么强制取一遍网络订单
            if (!string.IsNullOrEmpty(this.WebOrderNo))
            {
                // The online order is fetched from the order service on every construction, even
                // when the caller already holds it. Building many labels for one order therefore
                // repeats the same lookup once per label.
                SocketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(this.WebOrderNo);
                //将送餐时间和配送时间固化到model
                if (SocketOrder != null)
                {
                    // Once an order is found, DeliveryTime is always taken from the order,
                    // including when the order's value is null. No source model supplies a
                    // delivery time, so this is its only source here.
                    this.DeliveryTime = SocketOrder.DeliveryTime;
                    // A reservation time already present on the source model is kept, and the
                    // order's value is used only to fill a missing one. So a pickup time set by
                    // the caller is never replaced by the online order's time.
                    if (ReservationTime == null)
                    {
                        ReservationTime = SocketOrder.ReservationTime;
                    }
                }
            }
        }


        /// <summary>
        /// This constructor builds the printing model from NewCashierLabelPrinterTempModel. It
        /// mirrors the constructor above line for line, including the WebOrderNo fallback and the
        /// order lookup.
        /// </summary>
        public NewCashierGDIPrinterTempModel(NewCashierLabelPrinterTempModel model)
        {
            this.Cashier = model.Cashier;
            this.SN = model.SN;
            // An empty online order number falls back to the batch number, so the order lookup
            // below also runs for sales that only have an SN. It is skipped only when both
            // WebOrderNo and SN are null or empty.
            this.WebOrderNo = string.IsNullOrEmpty(model.WebOrderNo) ? model.SN : model.WebOrderNo;
            this.ProductName = model.ProductName;
            this.ProductDescription = model.ProductDescription;
            this.GuiderName = model.GuiderName;
            this.LineUp = model.LineUp;
            this.Deliver = model.Deliver;
            this.TotalAmount = model.TotalAmount;
            this.Quantity = model.Quantity;
            this.SellPrice = model.SellPrice;
            this.RealPrice = model.RealPrice;
            this.CustomerPrice = model.CustomerPrice;
            this.Discount = model.Discount;
            this.ProductRemark = model.ProductRemark;
            this.Barcode = model.Barcode;
            this.FullBarcode = model.FullBarcode;
            this.GuiderUId = model.GuiderUId;
            this.TimeOfSale = model.TimeOfSale;
            this.PayMethod = model.PayMethod;
            this.Unit = model.Unit;
            // The dictionary reference is shared with the source model, so changes to OutResult
            // show up in both.
            this.OutResult = model.OutResult;
            this.DaySeq = model.DaySeq;
            this.Platform = model.Platform;
            this.ProductionDate = model.ProductionDate;
            this.ShelfLife = model.ShelfLife;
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
            this.DeliverType = model.DeliverType;
            // An explicit print order type from the source model always wins. Otherwise it is
            // derived from the source's raw WebOrderNo, not from the SN fallback stored on this
            // model.
            this.PrintOrderType = model.PrintOrderType != null ? model.PrintOrderType : LabelPrintOrderTypeHelper.GetPrintOrderType(model.Deliver, model.DeliverType, model.Platform, model.WebOrderNo);
            this.CustomerName = model.CustomerName;
            // These lines overwrite the defaults of 1 for Index and Total with the source's
            // values, whatever they are.
            this.Index = model.Index;
            this.Total = model.Total;
            this.TicketItemUid = model.TicketItemUid;
            this.TicketUid = model.TicketUid;
            // The same attribute sequence instance is shared with the source model and is not
            // enumerated here.
            this.ProductAttributes = model.ProductAttributes;
            OrderItemId = model.OrderItemId;
            OrderRemark = model.OrderRemark;
            //如果网络订单号不是空，那么强制取一遍网络订单
            if (!string.IsNullOrEmpty(this.WebOrderNo))
            {
                // The online order is fetched again for every label built, even for labels of the
                // same order. When the lookup returns null, SocketOrder stays null and both times
                // keep the values copied from the source model.
                SocketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(this.WebOrderNo);
                //将送餐时间和配送时间固化到model
                if (SocketOrder != null)
                {
                    // Once an order is found, DeliveryTime is always taken from the order,
                    // including a null value.
                    this.DeliveryTime = SocketOrder.DeliveryTime;
                    // A caller-supplied reservation time takes priority, and the order's
                    // reservation time only fills a null.
                    if (ReservationTime == null)
                    {
                        ReservationTime = SocketOrder.ReservationTime;
                    }
                }
            }
        }
        /// <summary>
        /// 当前操作员
        /// </summary>
        public Cashier Cashier { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 线上订单号
        /// </summary>
        public string WebOrderNo { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 商品简介
        /// </summary>
        public string ProductDescription { get; set; }
        /// <summary>
        /// 所属导购
        /// </summary>
        public string GuiderName { get; set; }
        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }
        /// <summary>
        /// 配送方式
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
        /// 零售价
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal RealPrice { get; set; }
        /// <summary>
        /// 会员单价
        /// </summary>
        public decimal CustomerPrice { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountPrice { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string ProductRemark { get; set; }
        /// <summary>
        /// 条码编号
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 带钱数的条码编号
        /// </summary>
        public string FullBarcode { get; set; }
        /// <summary>
        /// 导购员UId
        /// </summary>
        public long GuiderUId { get; set; }
        /// <summary>
        /// 售卖时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        public string PayMethod { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 计算结果
        /// </summary>
        public Dictionary<string, Image> OutResult { get; set; }

        /// <summary>
        /// 日流水号
        /// </summary>
        public string DaySeq { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        public long? ShelfLife { get; set; }
        /// <summary>
        /// 当前日期yyyy-MM-dd
        /// </summary>
        public string CurrentDate { get; set; }
        /// <summary>
        /// 过期日期yyyy-MM-dd
        /// </summary>
        public string ExpirationDate { get; set; }
        /// <summary>
        /// 商品属性1
        /// </summary>
        public string Attribute1 { get; set; }
        /// <summary>
        /// 商品属性2
        /// </summary>
        public string Attribute2 { get; set; }
        /// <summary>
        /// 商品属性3
        /// </summary>
        public string Attribute3 { get; set; }
        /// <summary>
        /// 商品属性4
        /// </summary>
        public string Attribute4 { get; set; }
        /// <summary>
        /// 商品属性5
        /// </summary>
        public string Attribute5 { get; set; }
        /// <summary>
        /// 商品属性6
        /// </summary>
        public string Attribute6 { get; set; }
        /// <summary>
        /// 供应链使用
        /// </summary>
        public decimal SellPrice2 { get; set; }
        /// <summary>
        /// 商品口味
        /// </summary>
        public string ProductFlavor { get; set; }

        /// <summary>
        /// Product attributes taken from the source model. The constructors assign this reference
        /// without copying it.
        /// </summary>
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        public decimal Subtotal { get; set; }
        /// <summary>
        /// 商品uid
        /// </summary>
        public long ProductUid { get; set; }
        /// <summary>
        /// 订单
        /// </summary>
        public SocketOrder SocketOrder { get; set; }


        /// <summary>
        /// 预约送达时间
        /// </summary>
        public DateTime? ReservationTime { get; set; }
        /// <summary>
        /// 预计送达时间
        /// </summary>
        public DateTime? DeliveryTime { get; set; }
        /// <summary>
        /// 配送方式：
        /// 0、堂食、
        /// 1、外卖配送（店外配送）。
        /// 2、零售订单
        /// 3、打包邮寄
        /// 4、邮寄到付
        /// 5、门店配送（指定时间/即时配送）
        /// 6、3班倒指定时间取货
        /// 7、到店自取
        /// 8、到店自取
        /// </summary>
        public int DeliverType { get; set; }
        /// <summary>
        /// 打印订单类型
        /// </summary>
        public int? PrintOrderType { get; set; }
        /// <summary>
        /// 客人姓名
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 收件人姓名
        /// </summary>
        public string ReceiverName { get; set; }
        /// <summary>
        /// 收件人电话
        /// </summary>
        public string CustomerTel { get; set; }
        /// <summary>
        /// 收件人地址
        /// </summary>
        public string CustomerAddress { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderRemark { get; set; }
        /// <summary>
        /// 小票单品表UID
        /// </summary>
        public long TicketItemUid { get; set; }
        /// <summary>
        /// 小票主表UID
        /// </summary>
        public long TicketUid { get; set; }
        /// <summary>
        /// Order item id, carried over from the source model unchanged. It is nullable, so it can
        /// be absent.
        /// </summary>
        public long? OrderItemId { get; set; }
    }
    /// <summary>
    /// 标签打印机商品使用的暂时性model。
    /// </summary>
    [Serializable]
    public class NewProductGDIPrinterTempModel
    {
        #region 属性
        /// <summary>
        /// This is the backing cache for Nutrients. It is null means "not loaded yet", and it is
        /// reset by the P setter.
        /// </summary>
        private List<ProductNutrient> nutrients;

        /// <summary>
        /// 营养部分，打印的时候第三方直接调用这个来取营养成分
        /// </summary>
        public List<ProductNutrient> Nutrients
        {
            // Nutrients are loaded lazily on first read and then cached until P changes. When P is
            // null, an empty list is cached instead of calling the manager, so callers never
            // receive null from this property.
            get
            {
                if (nutrients == null)
                {
                    // Without a product there is nothing to look up. An empty list is cached
                    // instead, and assigning a different P later clears that cache so the next
                    // read loads real data.
                    if (p != null)
                    {
                        // Nutrients are loaded by the product's uId at the moment of the first
                        // read. Changes made to the product's nutrients after that read are not
                        // seen until P is reassigned.
                        nutrients = ProductNutrientManager.GetProductNutrients(p.uId);
                    }
                    else
                    {
                        nutrients = new List<ProductNutrient>();
                    }
                }
                return nutrients;
            }
        }

        /// <summary>
        /// 是否是半成品
        /// </summary>
        public bool IsSemiFinished { get; set; }

        /// <summary>
        /// 标识打印几份
        /// </summary>
        public int? printQuantity { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal? SellPrice { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal? CustomerPrice { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 规则描述
        /// </summary>
        public string Rule { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// This field is written only through P, so the nutrient cache stays in step with it.
        /// </summary>
        private Product p;
        /// <summary>
        /// 打印的商品
        /// </summary>
        public Product P
        {
            get { return p; }
            set
            {
                // Assigning the same product again keeps the cached nutrients and avoids a reload.
                // Only a different value, including null, clears the cache.
                if (p != value)
                {
                    p = value;
                    // If the cache were not cleared here, the label would print the nutrients of
                    // the previously assigned product.
                    nutrients = null;//p属性如果改变，则覆盖原来的营养成分包
                }
            }
        }

        /// <summary>
        /// 击中的促销
        /// </summary>
        public long? PromotionUid { get; set; }

        /// <summary>
        /// 促销价
        /// </summary>
        public decimal? PromotionPrice { get; set; }

        /// <summary>
        /// 打印时间(TIMEOFSALE)
        /// </summary>
        public DateTime TimeOfSale { get; set; }

        /// <summary>
        /// 当前操作员
        /// </summary>
        public Cashier Cashier { get; set; }

        /// <summary>
        /// 导购员的姓名
        /// </summary>
        public string GuiderName { get; set; }

        /// <summary>
        /// 保质期(小时)
        /// </summary>
        public int? ShelfLifeHour { get; set; }

        /// <summary>
        /// 保质期(分钟)
        /// </summary>
        public int? ShelfLifeMinute { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }

        /// <summary>
        /// 日流水号
        /// </summary>
        public string DaySeq { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod { get; set; }

        /// <summary>
        /// 配送方式
        /// </summary>
        public string Deliver { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 商品口味
        /// </summary>
        public string ProductFlavor { get; set; }

        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal RealPrice { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Subtotal for the line. It is copied as is and never recalculated from the price and
        /// quantity here.
        /// </summary>
        public decimal Subtotal { get; set; }

        /// <summary>
        /// This is nullable, so a missing quantity stays distinct from a quantity of 0.
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// rfid编码的起始位置 rfid在商品四级码后的rfid位置
        /// </summary>
        public int RfidStart { get; set; }

        /// <summary>
        /// 过ERP平台的rfid码
        /// </summary>
        public string RFIDForErp { get; set; }

        /// <summary>
        /// 打单时间
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;

        /// <summary>
        /// 当前日期yyyy-MM-dd
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// This is the label's position within its batch, and it defaults to 1.
        /// </summary>
        public int Index { get; set; } = 1;

        /// <summary>
        /// This is the number of labels in the batch, and it defaults to 1, so a single label reads
        /// as "1 of 1".
        /// </summary>
        public int Total { get; set; } = 1;
        #endregion
    }
    /// <summary>
    /// 标签打印机商品使用的暂时性model。
    /// </summary>
    public class PrePackagePrinterTempModel
    {
        #region 属性
        /// <summary>
        /// 标识打印几份
        /// </summary>
        public int? printQuantity { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 规则描述
        /// </summary>
        public string Rule { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 打印的商品
        /// </summary>
        public Product P { get; set; }
        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// This is nullable, so a missing quantity stays distinct from a quantity of 0.
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// Member level prices for prepackaged goods. This property may be null when the caller
        /// does not set it.
        /// </summary>
        public List<PrePackageMemberLevel> PrePackageMemberLevel { get; set; }

        /// <summary>
        /// 打单时间
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;

        /// <summary>
        /// 当前日期yyyy-MM-dd
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        #endregion
    }
    /// <summary>
    /// 标签打印机商品使用的暂时性model。
    /// </summary>
    public class PriceTagPrinterTempModel
    {
        #region 属性
        /// <summary>
        /// 标识打印几份
        /// </summary>
        public int? printQuantity { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 打印的商品
        /// </summary>
        public Product P { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SellPrice { get; set; }

        /// <summary>
        /// 击中的促销
        /// </summary>
        public long? PromotionUid { get; set; }

        /// <summary>
        /// 促销价
        /// </summary>
        public decimal? PromotionPrice { get; set; }

        /// <summary>
        /// Member level prices for the price tag. This property may be null when the caller does
        /// not set it.
        /// </summary>
        public List<PrePackageMemberLevel> PrePackageMemberLevel { get; set; }
        /// <summary>
        /// 打单时间
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;

        /// <summary>
        /// 当前日期yyyy-MM-dd
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        #endregion
    }
}
