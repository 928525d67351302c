namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// 业务通知
    /// </summary>
    public class NewNotifyResponse : BaseResponse
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public int NotifyType { get; set; }

        /// <summary>
        /// 任务主键
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql { get; set; }
    }

    /// <summary>
    /// 打印
    /// </summary>
    public class PrintReceiptResponse : BaseResponse
    {
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    public class NewNotifyType
    {
        /// <summary>
        /// These NotifyType values match NewNotifyResponse.NotifyType.
        /// </summary>
        public const int PintCallBack = 1;

        /// <summary>
        /// 操作
        /// </summary>
        public const int Action = 2;

        /// <summary>
        /// 自助点菜生成订单
        /// </summary>
        public const int SelfServiceOrder = 3;

        /// <summary>
        /// 执行一个批量Sql
        /// </summary>
        public const int EXE_SQL = 4;
    }

}
