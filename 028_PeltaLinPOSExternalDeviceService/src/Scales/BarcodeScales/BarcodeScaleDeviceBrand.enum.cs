using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    /// <summary>
    /// None is -1, outside the positive manufacturer codes. Value 3 is not used.
    /// </summary>
    public enum BarcodeScaleDeviceManufacturers
    {
        None = -1,
        /// <summary>
        /// These values are the group key in BarcodeScaleDeviceType's EnumDescription.
        /// </summary>
        [EnumDescription("顶尖")]
        Aclas = 1,

        [EnumDescription("托利多")]
        MTScale = 2,

        [EnumDescription("容大")]
        RongTa = 4,

        [EnumDescription("大华")]
        DaHua = 5,

        [EnumDescription("壹佳一")]
        OnePlusOne = 6,

        [EnumDescription("佰伦斯")]
        MUABLS = 7,

        [EnumDescription("太航")]
        TaiHang = 8,

        [EnumDescription("寺冈")]
        SiGang = 9,

        /// <summary>
        /// The brand whose scales take 4-digit PLU codes only (the scale transfer's PLU check names it).
        /// </summary>
        AHT = 10,

    }
}
