using PeltaLin.Domain.Objects;
using System;

using System.Collections.Generic;
using System.Drawing;

namespace PosTouch._Common.Printer.Template
{
    /// <summary>
    /// Label data for one product; [Serializable] lets the whole model, including the Product and
    /// the image dictionary, pass through binary serialization, so every referenced type must be
    /// serializable too.
    /// </summary>
    [Serializable]
    public class ProductLabelPrinterTempModel
    {
        /// <summary>
        /// 商店名称
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 类别名称
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 销售价格
        /// </summary>
        public decimal? SellPrice { get; set; }
        /// <summary>
        /// 会员价格
        /// </summary>
        public decimal? CustomerPrice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// 规则
        /// </summary>
        public string Rule { get; set; }
        /// <summary>
        ///打印时间 
        /// </summary>
        public DateTime TimeOfPrint { get; set; }
        /// <summary>
        /// backup
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        private string unit;
        public string Unit
        {
            get
            {
                var name = unit;
                // An explicitly set unit wins; only a null or empty value falls back to the
                // product's base unit name.
                if (string.IsNullOrEmpty(name))
                    if (this.P?.baseUnit != null)
                        name = this.P?.baseUnitName;

                // Result may still be null or empty when no unit was set and the product or its
                // base unit is missing.
                return name;
            }
            set
            {
                // Stores the raw value, so setting an empty string does not block the product
                // fallback in the getter.
                unit = value;
            }
        }
        /// <summary>
        /// 条码折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 产品对象
        /// </summary>
        public Product P { get; set; }
        /// <summary>
        /// 自定义部分打印结果
        /// </summary>
        public Dictionary<string, Image> OutResult { get; set; }
        /// <summary>
        /// 生产商
        /// </summary>
        public string Producer { get; set; }
        /// <summary>
        /// 保鲜期
        /// </summary>
        public int? ShelfLifeHour { get; set; }
        /// <summary>
        /// 保鲜期
        /// </summary>
        public int? ShelfLifeMinute { get; set; }
        /// <summary>
        /// 是否半成品
        /// </summary>
        public bool IsSemiFinished { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
    }
}
