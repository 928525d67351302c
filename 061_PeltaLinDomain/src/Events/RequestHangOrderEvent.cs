/*
 * Declares the hang-order request event, whose arguments name an appointment uid and an integer
 * operation type.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestHangOrderEvent : BaseEvent<RequestHangOrderArgs>
    {
    }

    public class RequestHangOrderArgs : BaseWindowOwner
    {
        public long AppointmentUid { get; set; }

        public int HangOrderOperateType { get; set; }
    }
}
