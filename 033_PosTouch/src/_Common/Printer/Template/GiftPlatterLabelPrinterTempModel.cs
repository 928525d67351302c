/*
 * Holds serializable data for printing gift platter labels. One class carries the product fields,
 * the print time and an image dictionary for results, and the other holds the label file name and
 * print type.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch._Common.Printer.Template
{
    /// <summary>
    /// 礼品盘标签打印模型
    /// </summary>
    [Serializable]
    public class GiftPlatterLabelPrinterTempModel
    {
        public string StoreName { set; get; }

        public string Barcode { set; get; }

        public string ProductName { set; get; }

        /// <summary>
        /// A null price means no value was given, which is different from zero.
        /// </summary>
        public decimal? SellPrice { set; get; }

        public decimal? CustomerPrice { set; get; }

        public decimal? Qty { set; get; }
        public DateTime TimeOfPrint { get; set; }

        public string Unit { set; get; }

        public Product P { set; get; }

        /// <summary>
        /// 返回的结果
        /// </summary>
        public Dictionary<string, Image> OutResult { set; get; }

    }
    /// <summary>
    /// 礼品盘打印标签参数
    /// </summary>
    [Serializable]
    public class GiftPlatterLabelPrintParams
    {
        /// <summary>
        /// Stays "inventoryLabel.dpt" unless the caller sets another file.
        /// </summary>
        public string FileName { set; get; } = "inventoryLabel.dpt";
        public PrintTypeEnum PrintType { set; get; }
    }
}
