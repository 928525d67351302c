/*
 * Serializable data for one product label: store, barcode, name, category, prices, quantity,
 * color, Rule, print time, unit, discount, producer and brand. P holds the domain product, and
 * OutResult maps string keys to images.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System;
using System.Drawing;

namespace PosTouch._Common.Printer.Template
{
    [Serializable]
    public class ProductLabelPrinterTempModel
    {
        public string StoreName { get; set; }
        public string Barcode { get; set; }
        public string ProductName { get; set; }
        public string Category { get; set; }
        public decimal? SellPrice { get; set; }
        public decimal? CustomerPrice { get; set; }
        public decimal? Qty { get; set; }
        public string Color { get; set; }
        public string Rule { get; set; }
        public DateTime TimeOfPrint { get; set; }
        public string Remark { get; set; }
        public string Unit { get; set; }
        public decimal Discount { get; set; }
        public Product P { get; set; }

        public Dictionary<string, Image> OutResult { get; set; }

        public string Producer { get; set; }

        public string Brand { get; set; }
    }
}
