/*
 * After payment, finds the ticket among those returned with the current payment records that came
 * from a given hang-order temporary uid.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 付款后匹配挂单状态到已产生收款记录的订单规则
    /// </summary>
    public static class TicketHangOrderMatchPolicy
    {
        /// <summary>
        /// 选择应标记为已付款交易的挂单状态订单
        /// </summary>
        /// <param name="tickets">当前收款记录返回的订单集合</param>
        /// <param name="hangOrderTempUid">付款前使用的挂单状态订单Uid</param>
        /// <returns>匹配到的订单；无匹配时返回 <see langword="null"/></returns>
        public static Ticket Select(
            IEnumerable<Ticket> tickets,
            long hangOrderTempUid)
        {
            // A uid of zero or below never matches, so the method returns null at once.
            if (tickets == null || hangOrderTempUid <= 0)
                return null;

            // Keeps completed, non-reversed tickets with a positive UId whose hang-order uid list
            // contains the uid. The newest Datetime wins and ties go to the larger UId, so two
            // matches at 10:00 with UIds 5 and 8 give 8. The method returns null when nothing
            // matches.
            return tickets
                .Where(ticket =>
                    ticket != null &&
                    ticket.UId > 0 &&
                    ticket.IsComplete != 0 &&
                    ticket.Reversed == 0 &&
                    ticket.hangOrderTempUids != null &&
                    ticket.hangOrderTempUids.Contains(hangOrderTempUid))
                .OrderByDescending(ticket => ticket.Datetime)
                .ThenByDescending(ticket => ticket.UId)
                .FirstOrDefault();
        }
    }
}
