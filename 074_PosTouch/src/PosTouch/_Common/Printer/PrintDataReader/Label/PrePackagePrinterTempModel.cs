using System;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 预包装标签机实打模型
    /// </summary>
    public class PrePackagePrinterTempModel
    {
        /// <summary>
        /// 打印数量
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
        /// 规格
        /// </summary>
        public string Rule { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;

        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 商品
        /// </summary>
        public Product P { get; set; }

        /// <summary>
        /// 储存总价：单价*数量 根据经验最多两个小数
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 储存重量
        /// </summary>
        public decimal? Qty { get; set; }
    }
}
