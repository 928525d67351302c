/*
 * Decides when a web order counts as meal completed. A notice counts only when it has a non-empty
 * order number and a remark status of 1. TryGetCompletedOrderNo parses request-log content into
 * the notice type and applies that same check. ShouldDisplayCompleted shows completion when either
 * the stored order or a notice received in this session says so.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 网络订单出餐状态规则
    /// </summary>
    public static class WebOrderMealCompleteStatusPolicy
    {
        /// <summary>
        /// 是否显示已出餐状态
        /// </summary>
        /// <param name="isPersisted">数据库订单是否已标记出餐完成</param>
        /// <param name="isCompletedInCurrentSession">当前窗口是否已收到出餐完成通知</param>
        /// <returns>是否显示已出餐</returns>
        public static bool ShouldDisplayCompleted(bool isPersisted, bool isCompletedInCurrentSession)
        {
            return isPersisted || isCompletedInCurrentSession;
        }

        /// <summary>
        /// 判断通知内容是否表示出餐完成
        /// </summary>
        /// <param name="noticeContent">通知内容</param>
        /// <returns>是否出餐完成</returns>
        public static bool IsCompleted(WebOrderMealCompleteNoticeContent noticeContent)
        {
            return noticeContent != null
                && !string.IsNullOrEmpty(noticeContent.orderNo)
                && noticeContent.remarkInfo != null
                && noticeContent.remarkInfo.status == 1;
        }

        /// <summary>
        /// 从请求日志 content 字段中读取出餐完成通知对应的网络订单号
        /// </summary>
        /// <param name="content">请求日志 content 字段</param>
        /// <param name="orderNo">网络订单号</param>
        /// <returns>是否成功识别出餐完成通知</returns>
        public static bool TryGetCompletedOrderNo(string content, out string orderNo)
        {
            // Cleared first so that every false return leaves orderNo null.
            orderNo = null;
            if (string.IsNullOrEmpty(content))
                return false;

            try
            {
                // Parsing goes through JsonHelper into WebOrderMealCompleteNoticeContent, so the
                // content must use its property names.
                var noticeContent = JsonHelper.ToObject<WebOrderMealCompleteNoticeContent>(content);
                if (!IsCompleted(noticeContent))
                    return false;

                orderNo = noticeContent.orderNo;
                return true;
            }
            catch
            {
                // Any exception during parsing or checking is reported as "not a completed notice"
                // rather than thrown.
                return false;
            }
        }
    }
}
