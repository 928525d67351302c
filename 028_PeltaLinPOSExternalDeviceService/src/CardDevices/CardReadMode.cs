namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 卡类型。读取的是卡芯片固化的卡号（一旦更改被会锁卡）还是可更改区域的卡号（卡号一般母卡出售时需要用通信工具更改，这也是为什么会带外围设备的原因之一。在使用时，不推荐使用原因修改的卡芯片区域，方式会锁卡）。
    ///
    /// </summary>
    public enum CardReadMode
    {
        /// <summary>
        /// 0 is the default for an unset mode and selects no read.
        /// </summary>
        None = 0,

        /// <summary>
        /// 芯片ID。芯片编号固化到芯片，一旦卡销售，其中的芯片ID不可变。
        /// </summary>
        CardID=1,

        /// <summary>
        /// 可变卡号。母卡时，可以通过通信工具更改其中的卡号，这部分数据区域即为可变卡号。不推出使用。
        /// </summary>
        CardNumber =2,

        /// <summary>
        /// Read through a USB card reader (the setting migration names it; the stored values 1 and 2 stay CardID and CardNumber).
        /// </summary>
        USB = 3
    }
}
