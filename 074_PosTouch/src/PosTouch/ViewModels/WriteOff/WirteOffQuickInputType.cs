namespace PosTouch.ViewModels.WriteOff
{
    /// <summary>
    /// TG, PT, KJ and SMG take values 0 to 3 in order. Inserting a member shifts those after it.
    /// </summary>
    public enum WirteOffQuickInputType
    {
        /// <summary>
        /// 条码
        /// </summary>
        TG,

        /// <summary>
        /// 凭证
        /// </summary>
        PT,

        /// <summary>
        /// 卡券
        /// </summary>
        KJ,
        
        /// <summary>
        /// 扫码：扫描用户二维码
        /// </summary>
        SMG
    }
}
