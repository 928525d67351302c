namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// 刷新桌台信息
    /// </summary>
    public class RefreshCallBack
    {
        /// <summary>
        /// 是否更新桌台单据，用于在确认保存时，
        /// 1.找不到订单，订单被删除了
        /// 2.找到订单，订单有其它设备修改了
        /// </summary>
        public bool IsNeedRefreshData { get; set; }
        /// <summary>
        /// 需刷新桌台uid
        /// </summary>
        public long TableUid { get; set; }
    }
}
