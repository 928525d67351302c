namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 中餐订单自动清理与优惠券上锁冲突策略
    /// </summary>
    public static class ChineseFoodCouponAutoClearPolicy
    {
        /// <summary>
        /// 判断当前自动清理处理是否应延后到优惠券上锁完成后再处理
        /// </summary>
        /// <param name="isAutoClearAndCashier">当前终端是否为收银台终端且开启自动清理</param>
        /// <param name="onUseThirdCoupon">是否正在使用第三方优惠券</param>
        /// <param name="couponScanTableUid">优惠券扫码完成的桌台 Uid</param>
        /// <param name="autoClearTableUid">当前待自动清理处理的桌台 Uid</param>
        /// <returns>true 表示当前处理应直接退出，等待优惠券流程完成后再处理</returns>
        public static bool ShouldDefer(
            bool isAutoClearAndCashier,
            bool onUseThirdCoupon,
            long couponScanTableUid,
            long autoClearTableUid)
        {
            // Deferral needs both table uids above zero and equal, so unset zero ids never defer
            // the clearing.
            return isAutoClearAndCashier
                && onUseThirdCoupon
                && couponScanTableUid > 0
                && autoClearTableUid > 0
                && couponScanTableUid == autoClearTableUid;
        }

        /// <summary>
        /// 判断当前自动清理处理失败后是否应累加重试次数
        /// </summary>
        /// <param name="processSucceeded">本轮处理是否确认成功</param>
        /// <param name="deferredForCouponScan">本轮是否因优惠券上锁而延后</param>
        /// <returns>true 表示处理失败且不是优惠券延后，应累加重试次数</returns>
        public static bool ShouldIncrementRetry(bool processSucceeded, bool deferredForCouponScan)
        {
            // A deferral for a coupon scan is not a failure, so it does not use up a retry.
            return !processSucceeded && !deferredForCouponScan;
        }
    }
}
