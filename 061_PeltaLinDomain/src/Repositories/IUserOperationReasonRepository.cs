/*
 * Supplies the reason lists users pick from: operation reasons filtered by
 * UserOperationReasonType, and the reasons for reversing a ticket refund.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IUserOperationReasonRepository
    {
        /// <summary>
        /// 根据类型获取用户操作信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerable<UserOperationReason> GetUserOperationReasonsByType(UserOperationReasonType type);

        /// <summary>
        /// 获取退款撤销原因
        /// </summary>
        /// <returns></returns>
        IEnumerable<Objects.Tickets.UserTicketRefundReversedReason> GetUserTicketRefundReversedReason();
    }
}
