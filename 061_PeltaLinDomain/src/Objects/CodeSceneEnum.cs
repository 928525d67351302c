namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 券码使用场景
    /// </summary>
    public enum CodeSceneEnum
    {
        /// <summary>
        /// 通用券场景
        /// </summary>
        CouponScene,

        /// <summary>
        /// 会员卡及计次卡场景
        /// </summary>
        CusotmerScene
    }
}
