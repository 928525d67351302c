/*
 * Refuses a refund when the running edition equals the special edition string and the product
 * order service flags any source item's product UId as a special order. Every other case passes
 * with an empty message.
 */
using PeltaLin.Infrastructure;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 礼品卡退货条件判断
    /// </summary>
    class DQGiftCardRefundCondition : TicketRefundConditionBase
    {
        /// <summary>
        /// 执行退货条件判断
        /// </summary>
        /// <param name="request">退货请求</param>
        /// <param name="message">不满足退货条件时的原因</param>
        /// <returns>是否满足退货条件</returns>
        protected override bool CheckCore(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;
            // Only this one edition runs the check; any other edition goes straight to the true
            // result.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                var productOrderRepository= ObjectsContainer.GetObject<IProductOrderRepository>();
                // A null item list skips the lookup, so the refund is allowed.
                if (request.TicketSourceItems!=null)
                {
                    if (ObjectsContainer.GetObject<IProductOrderServices>().CheckIsSpecialOrderForDQ(request.TicketSourceItems.Select(T => T.ProductUId)))
                    {
                        message = "单据包含礼品卡/储值特殊商品，不允许退货！".Localize();
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
