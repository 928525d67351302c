/*
 * Byte codes for barcode text position and barcode line width.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public enum BarcodeHriPosition : byte
    {
        DISABLED = 0x00,
        ABOVE = 0x01,
        BELOW = 0x02,
        /// <summary>
        /// Bitwise OR of 0x01 and 0x02, which is 0x03.
        /// </summary>
        ABOVE_AND_BELOW = ABOVE | BELOW
    }

    public enum BarcodeLineWidth : byte
    {
        NARROW = 0x02,
        WIDE = 0x03
    }
}
