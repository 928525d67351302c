namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 动作用于决定弹出窗口
    /// </summary>
    public enum PetFosterageModuleAction
    {
        /// <summary>
        /// 打开普通寄养，订单到这里就返回，不往下运行，马上弹出
        /// </summary>
        Open,
        /// <summary>
        /// 打开订单退款，订单往下走到支付决定是否弹出创建退款单的窗口
        /// </summary>
        AppointmentRefund
    }
}
