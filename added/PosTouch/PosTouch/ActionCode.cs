using PeltaLin.HostExtension;

namespace PosTouch
{
    /// <summary>
    /// The action codes the table screens send to the host, under the names BaseClientAction uses; the values
    /// are the host's wire codes (PeltaLin.HostExtension.ActionCodes, the action each one's request model is
    /// read by).
    /// </summary>
    public static class ActionCode
    {
        public const int AddPendingOrder = ActionCodes.AddPendingOrder;
        public const int ModifyPendingOrder = ActionCodes.ModifyPendingOrder;
        public const int DeletePendingOrder = ActionCodes.DeletePendingOrder;
        public const int ConfirmPendingOrder = ActionCodes.ConfirmPendingOrder;
        public const int KaiTaiAndAddPendingOrder = ActionCodes.KaiTaiAndAddPendingOrder;
        public const int HuanTaiAndModifyPendingOrder = ActionCodes.HuanTaiAndModifyPendingOrder;

        /// <summary>
        /// 预订开台挂单 (AddPendingOrderByAppointmentRequestModel)
        /// </summary>
        public const int PendingOrderByAppointmentAdd = ActionCodes.AddPendingOrderByAppointment;

        /// <summary>
        /// 券与普通商品合并下单 (CouponAndNormalOrderRequestModel)
        /// </summary>
        public const int AddCouponPendingOrder = ActionCodes.AddOrderByCouponAndNormal;

        /// <summary>
        /// 联台开台 (LorroDorRequestModel, read by the host's LorroDorAction)
        /// </summary>
        public const int LorroDorKaiTai = ActionCodes.LorroDor;

        /// <summary>
        /// 联台追菜 (LorroDorOrderRequestModel)
        /// </summary>
        public const int LorroDorAddPendingOrder = ActionCodes.LorroDorZhuiCaiOrder;

        /// <summary>
        /// 联台换台 (HuanTaiRequestModel, read by the host's HuanTaiAction)
        /// </summary>
        public const int LorroDorChange = ActionCodes.HuanTai;

        /// <summary>
        /// 查询挂单 (QueryPendingOrderRequestModel, read by QueryPendingOrderByTableStatusUidAndPendingOrderUidAction)
        /// </summary>
        public const int ClientQueryPendingOrder = ActionCodes.QueryPendingOrderByTableStatusUidAndPendingOrderUid;

        /// <summary>
        /// 试挂单 and 联台预订: no part sends these two codes and the built host reads neither, so the case arms of
        /// BaseClientAction they label are not reached; they stand on free numbers of the host's order range
        /// (2013) and joined-table range (2105) until the host's own codes for them are known.
        /// </summary>
        public const int TryAddPendingOrder = 2013;

        public const int LorroDorReservat = 2105;

        public const int PrintReceipt = ActionCodes.PrintReceipt;

        /// <summary>
        /// 打印历史 (QueryPrintLogRequestModel)
        /// </summary>
        public const int GetPrintHistory = ActionCodes.QueryPrintLog;

        /// <summary>
        /// 通用小票打印 (退款单, PrintReceiptCommonRequestModel)
        /// </summary>
        public const int PrintCommonRefundReceipt = ActionCodes.PrintReceiptCommon;
    }
}
