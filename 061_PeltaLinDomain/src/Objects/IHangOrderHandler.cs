namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// This performs parked-order actions on the current order. Mode selects which path applies.
    /// </summary>
    public interface IHangOrderHandler
    {
        /// <summary>
        /// This marks the table as started, as used by the HangorderByStartedTable mode.
        /// </summary>
        bool StartUsingTable(out string msg);

        /// <summary>
        /// TakeOrder，从 HangOrderService 中调此方法
        /// </summary>
        /// <returns></returns>
        bool TakeOrder(out string msg);
        /// <summary>
        /// This adds to an existing parked order. It returns false with msg on failure.
        /// </summary>
        bool Append(out string msg);
        bool DoHangOrder(out string msg);

        /// <summary>
        /// This selects which of the methods above applies to the current operation.
        /// </summary>
        HangOrderOperateMode Mode { get; set; }

        /// <summary>
        /// 检查当前桌台是否处于开房状态，"可开房" 功能模式下，
        /// 结单要检查是否已经开房
        /// </summary>
        /// <returns></returns>
        bool CheckStartedTable();
    }
}
