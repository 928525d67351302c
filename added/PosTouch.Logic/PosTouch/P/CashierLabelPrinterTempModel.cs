/*
 * A serializable bag of one sold item's label values: product, price and quantity figures, sale
 * time, order and customer details, dates and attribute strings. It holds no logic.
 * LabelPrintDataReader fills a subset of it and passes it to CashierLabelPrinterTemp.FillLine, so
 * any property not set there keeps its default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    /// <summary>
    /// The older cashier label model (held in no part): one sold item's label data, which
    /// NewCashierGDIPrinterTempModel copies field by field for the GDI label printers. Only the
    /// fields that copy reads.
    /// </summary>
    [Serializable]
    public class CashierLabelPrinterTempModel
    {
        /// <summary>
        /// Index and Total start at 1, so a model whose position is never set still carries 1 and 1
        /// rather than 0.
        /// </summary>
        public int Index { get; set; } = 1;
        public int Total { get; set; } = 1;
        public Cashier Cashier { get; set; }
        public string SN { get; set; }
        public string WebOrderNo { get; set; }
        public string ProductName { get; set; }
        public string ProductDescription { get; set; }
        public string GuiderName { get; set; }
        public long GuiderUId { get; set; }
        public string LineUp { get; set; }
        public string Deliver { get; set; }
        public int DeliverType { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal Quantity { get; set; }
        public decimal SellPrice { get; set; }
        public decimal SellPrice2 { get; set; }
        public decimal RealPrice { get; set; }
        public decimal CustomerPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal Subtotal { get; set; }
        public string ProductRemark { get; set; }
        public string Barcode { get; set; }
        public string FullBarcode { get; set; }
        public DateTime TimeOfSale { get; set; }
        public string PayMethod { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// OutResult holds images keyed by string and stays null until something assigns it;
        /// LabelPrintDataReader never sets it.
        /// </summary>
        public Dictionary<string, Image> OutResult { get; set; }
        public string DaySeq { get; set; }
        public string Platform { get; set; }
        /// <summary>
        /// The nullable values, from PrintOrderType through OrderItemId, are null when unset. The
        /// plain value types above default to zero or DateTime.MinValue instead.
        /// </summary>
        public int? PrintOrderType { get; set; }
        public DateTime? ProductionDate { get; set; }
        public long? ShelfLife { get; set; }
        public string CurrentDate { get; set; }
        public string ExpirationDate { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }
        public string Attribute5 { get; set; }
        public string Attribute6 { get; set; }
        public string ProductFlavor { get; set; }
        public long ProductUid { get; set; }
        public DateTime? ReservationTime { get; set; }
        public string CustomerName { get; set; }
        public long TicketItemUid { get; set; }
        public long TicketUid { get; set; }
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        public long? OrderItemId { get; set; }
        public string OrderRemark { get; set; }
        public string Category { get; set; }
    }
}
