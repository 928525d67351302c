/*
 * Maps a table's status to the action taken when it is tapped in normal mode. PaidUnUpload is
 * checked first, then Paid, ToBeCleared and Normal, each with its own action.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 餐台正常模式点击桌台后的业务动作。
    /// </summary>
    public static class ChineseFoodTableActionDecision
    {
        /// <summary>
        /// 根据餐台状态决定正常模式点击后的动作。
        /// 已付款未上传的单据优先重试提交，避免重复走现场支付逻辑。
        /// </summary>
        public static ChineseFoodTableNormalAction GetNormalAction(TableInStatus status)
        {
            if (status == TableInStatus.PaidUnUpload)
            {
                return ChineseFoodTableNormalAction.RetrySubmitPaidUnUploadOrder;
            }
            if (status == TableInStatus.Paid)
            {
                return ChineseFoodTableNormalAction.QuickCashier;
            }
            if (status == TableInStatus.ToBeCleared)
            {
                return ChineseFoodTableNormalAction.ClearTable;
            }
            if (status == TableInStatus.Normal)
            {
                return ChineseFoodTableNormalAction.OpenTable;
            }
            // Every status not matched above opens the order details.
            return ChineseFoodTableNormalAction.OpenOrderDetails;
        }
    }
}
