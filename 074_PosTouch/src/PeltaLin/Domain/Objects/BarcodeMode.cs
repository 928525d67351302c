/*
 * Barcode modes, numbered 0 to 2 in declared order; NotProductBarcode is default.
 */
namespace PeltaLin.Domain.Objects
{
	public enum BarcodeMode
	{
		NotProductBarcode,
		WeightProductBarcode,
		ProductBarcode
	}
}
