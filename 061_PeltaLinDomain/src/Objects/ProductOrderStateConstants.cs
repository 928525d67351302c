namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// State codes. 6 and 7 are not defined here.
    /// </summary>
    public class ProductOrderStateConstants
    {
        //订单状态
        /// <summary>
        /// 数据已接收
        /// </summary>
        public const int OrderDataReceived = 1;
        /// <summary>
        /// 订单已发货
        /// </summary>
        public const int OrderShipped = 2;
        /// <summary>
        /// 订单已删除
        /// </summary>
        public const int OrderDeleted = 3;
        /// <summary>
        /// 订单已完成
        /// </summary>
        public const int OrderComplated = 4;
        /// <summary>
        /// 平台已接收
        /// </summary>
        public const int OrderPlatformReceived = 5;
        /// <summary>
        /// 等待配送
        /// </summary>
        public const int OrderWaitingDispatch = 8;
        /// <summary>
        /// 平台已发货
        /// </summary>
        public const int OrderPlatformShipped = 9;
    }
}
