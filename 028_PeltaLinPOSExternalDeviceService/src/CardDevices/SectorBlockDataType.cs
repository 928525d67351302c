/*
 * Formats for turning sector block bytes into text; SpecifyTerminator decodes ASCII and cuts at a
 * terminator.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 扇区块数据格式。
    /// </summary>
    public enum SectorBlockDataType
    {
        ASCII = 0,

        Hex = 1,

        Base64 = 2,

        JiaZheng = 3,

        HexTrimF = 5,

        SpecifyTerminator = 6,

        UInt32 = 7
    }
}
