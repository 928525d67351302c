namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 冲正销售单
    /// </summary>
    public class ReverseTicketRequestModel : BaseApiModel
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 销售单sn
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// Free-text note sent with the reversal; it may be empty.
        /// </summary>
        public string remark { get; set; }
    }
}
