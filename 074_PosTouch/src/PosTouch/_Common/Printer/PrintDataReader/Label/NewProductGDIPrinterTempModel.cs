using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System;
using System.Windows;
using PeltaLin.Persistence;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// Binary serialization of this type requires the types of every field, including Product and
    /// Cashier, to be serializable as well. TimeOfPrint and CurrentDate are filled in when the
    /// object is constructed, not when it is printed.
    /// </summary>
    [Serializable]
    public class NewProductGDIPrinterTempModel
    {
        /// <summary>
        /// 打印份数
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
        /// 商品种类
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 商品单价
        /// </summary>
        public decimal? SellPrice { get; set; }
        /// <summary>
        /// 折扣价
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
        /// 规格
        /// </summary>
        public string Rule { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 商品原实体
        /// </summary>
        public Product P { get; set; }

        /// <summary>
        /// 小票打印时间
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;
        /// <summary>
        /// 购物时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public Cashier Cashier { get; set; }
        /// <summary>
        /// 导购
        /// </summary>
        public string GuiderName { get; set; }
        /// <summary>
        /// 交易编号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 队列号
        /// </summary>
        public string LineUp { get; set; }
        /// <summary>
        /// 日序号
        /// </summary>
        public string DaySeq { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }
        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod { get; set; }
        /// <summary>
        /// 享受优惠
        /// </summary>
        public string Deliver { get; set; }
        /// <summary>
        /// 总计
        /// </summary>
        public decimal TotalAmount { get; set; }

        public string ProductFlavor { get; set; }

        public decimal RealPrice { get; set; }

        /// <summary>
        /// Defaults to 1, so an item whose position is never set is treated as the first one rather
        /// than as 0.
        /// </summary>
        public int Index { get; set; } = 1;

        public decimal Discount { get; set; } 
        /// <summary>
        /// Defaults to 1, so an unset count reads as one item.
        /// </summary>
        public int Total { get; set; } = 1;

        public decimal Subtotal { get; set; }

        /// <summary>
        /// This is separate from printQuantity, which is the number of copies. Null here means no
        /// quantity was given, which is not the same as zero.
        /// </summary>
        public decimal? Qty { get; set; }
        
    }
}
