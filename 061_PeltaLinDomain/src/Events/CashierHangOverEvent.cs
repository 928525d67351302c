/*
 * Declares the hang-order event and an argument type with no members.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 挂单
    /// </summary>
    public class CashierHangOverEvent : BaseEvent<CashierHangOverEventArgs>
    {
    }

    public class CashierHangOverEventArgs
    {
    }
}
