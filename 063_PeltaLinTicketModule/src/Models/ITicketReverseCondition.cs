/*
 * Declares a pre-reverse condition, checked against the reverse request and returning a message.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 小票撤销条件，是否允许之前，要检测的条件
    /// </summary>
    interface ITicketReverseCondition
    {
        bool Check(TicketReverseServiceRequestModel data, out string message);
    }
}
