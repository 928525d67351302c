/*
 * Declares the shift hand-over print event; its argument carries the requested action and a
 * message-box result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 交班业务打印
    /// </summary>
    public class HandOverReportEvent : BaseEvent<HandOverReportArgs>
    {
    }

    public class HandOverReportArgs : BaseWindowOwner
    {
        public HandOverReportEventAction EventAction { get; set; }

        public MessageBoxResult EventActionResult { get; set; }
    }
}
