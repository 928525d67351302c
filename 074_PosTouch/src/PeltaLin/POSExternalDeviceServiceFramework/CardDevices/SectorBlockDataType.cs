/*
 * Encodings for card sector block data; value 4 is skipped, so values are not contiguous.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    public enum SectorBlockDataType
    {
        ASCII = 0,

        Hex = 1,

        Base64 = 2,

        JiaZheng = 3,

        HexTrimF = 5,

        SpecifyTerminator = 6,
    }
}
