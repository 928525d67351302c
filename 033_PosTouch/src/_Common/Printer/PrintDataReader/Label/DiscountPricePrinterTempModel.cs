/*
 * Holds the values for one discount-price label: store, product, barcode, price figures, member
 * levels and how many copies to print. It is plain data with no logic, and both time fields are
 * filled from the clock when an instance is created.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    public class DiscountPricePrinterTempModel
    {
        public int? printQuantity { get; set; }
        public string StoreName { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public string SpecialPriceQrCode { get; set; }
        public string Color { get; set; }
        public string Rule { get; set; }
        public string Remark { get; set; }
        public Product P { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal? Qty { get; set; }
        //单价
        public decimal DiscountPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal SpecialSubtotal { get; set; }
        public List<PrePackageMemberLevel> PrePackageMemberLevel { get; set; }
        /// <summary>
        /// The default is read at construction, so a long-lived or reused instance keeps that
        /// moment until a caller assigns a new value.
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
    }
}
