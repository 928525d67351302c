/*
 * Modes for trimming or rounding an amount to a currency unit (li, fen, jiao, yuan). None through
 * WipeZeroYuan take the implicit values 0-7.
 */
namespace PeltaLin.Domain.Objects
{
  public enum WipeZeroMode
  {
    None,
    WipeZeroJiao,
    WipeZeroFen,
    RoundingJiao,
    RoundingFen,
    RoundingYuan,
    WipeZeroLi,
    WipeZeroYuan,
    /// <summary>
    /// No member has the values 8 to 10.
    /// </summary>
    MEDIAN_DOWN = 11, // 0x0000000B
    MEDIAN = 12, // 0x0000000C
    MEDIAN_UP = 13, // 0x0000000D
    THREE_HALF_DOWN = 14, // 0x0000000E
    MEDIAN_DOWN_JIAO = 15, // 0x0000000F
    WipeZeroTenYuan = 16, // 0x00000010
  }
}
