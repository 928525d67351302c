namespace PeltaLin.Domain.Objects
{
    public partial class BarcodeInfo
    {
        /// <summary>
        /// The barcode carries the quantity (or weight) of its product (a scale/quantity barcode, read by
        /// GetWeightOrQuantity); the goods-received screen (053) takes that quantity as the line's cap.
        /// </summary>
        public bool IsSpecifiedQuantityBarcode
        {
            get { return BarcodeMode == BarcodeMode.WeightProductBarcode; }
        }
    }
}
