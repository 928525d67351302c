using System.Collections.Generic;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    /// <summary>
    /// 合成支持批量撤销的券
    /// </summary>
    interface IBatchCancelCoupon
    {
        /// <summary>
        /// 券类型
        /// </summary>
        string CouponType { get; }

        /// <summary>
        /// 验证条件是否满足
        /// </summary>
        /// <param name="coupons"></param>
        /// <returns></returns>
        bool CanBatchCancel(IEnumerable<FastConsumeItemViewModel> coupons);

        /// <summary>
        /// 批量撤销
        /// </summary>
        /// <param name="coupons"></param>
        /// <param name="cancelCouponResults"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool BatchCancel(IEnumerable<FastConsumeItemViewModel> coupons, out Dictionary<FastConsumeItemViewModel, string> cancelCouponResults, out string message);
    }
}
