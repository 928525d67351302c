namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// Footer显示模式
    /// </summary>
    public enum NewDepositFooterMode
    {
        /// <summary>
        /// 普通模式（门店员工直接操作）
        /// </summary>
        Normal,

        /// <summary>
        /// 门店员工发起远程编辑申请
        /// </summary>
        CreateRequest,

        /// <summary>
        /// 管理员编辑（申请審批中）
        /// </summary>
        Edit,

        /// <summary>
        /// 管理员编辑（申請審批中，可查看发起申请的原因，以及已申大數量的最新編輯）
        /// </summary>
        EditWithRequest,

        /// <summary>
        /// 管理员审批（审核申请）
        /// </summary>
        RequestApproval,

        /// <summary>
        /// 只读模式（审核结果查看等）
        /// </summary>
        ViewOnly
    }
}
