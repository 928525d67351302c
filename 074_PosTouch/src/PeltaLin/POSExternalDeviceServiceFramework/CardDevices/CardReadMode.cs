/*
 * Chooses what a card reader returns: nothing, the card ID, or the printed card number.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    public enum CardReadMode
    {
        None = 0,

        CardID = 1,

        /// <summary>
        /// 读取卡面标注的会员卡号。ModWinsCard型读卡器可不支持此读取模式。
        /// </summary>
        CardNumber = 2,
    }
}
