/*
 * Declares the send-to-TV event; its argument carries the TV operation type.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class SendTVEvent : BaseEvent<SendTVArgs>
    {

    }

    public class SendTVArgs : BaseWindowOwner
    {
        public TVOperateType TVOperateType { get; set; }

    }
}
