/*
 * Plain data carriers for barcode scales. ProductForBarcodeScaleDto carries a product's sale,
 * barcode and shelf-life data, and the serializable HotkeyItem places a product on a hotkey page
 * and button, with IsTransfer recording whether it was transferred.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    public class ProductForBarcodeScaleDto
    {
        public long uid { get; set; }
        public long categoryUid { get; set; }
        public decimal sellPrice { get; set; }
        public string barcode { get; set; }
        public string name { get; set; }
        public string baseUnitName { get; set; }
        public string PluCode { get; set; }
        public DateTime? productionDate { get; set; }
        public long shelfLife { get; set; }
        public int? isCounting { get; set; }
        // Fields the scale tool (071) fills.
        public decimal customerPrice { get; set; }
        public string description { get; set; }
        public string identificationCode { get; set; }
    }

    [Serializable]
    public class HotkeyItem
    {
        public long ProductUid { get; set; }
        public string PluCode { get; set; }
        public string Barcode { get; set; }
        public string ProductName { get; set; }
        public int ButtonPageIndex { get; set; }
        public int ButtonId { get; set; }
        public int Key { get; set; }
        /// <summary>
        /// A slot counts as empty whenever it has no PLU code, even if a product uid, name or
        /// barcode is set.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(this.PluCode);
            }
        }
        public bool IsTransfer { get; set; }
    }
}
