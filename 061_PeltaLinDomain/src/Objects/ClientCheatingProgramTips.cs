namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Anti-cheat hint returned by the server: whether to upgrade, the image to show, and the
    /// number of days since the last request.
    /// </summary>
    public class ClientCheatingProgramTips
    {

        /// <summary>
        /// 是否升级防作弊
        /// </summary>
        public bool isUpgrade { get; set; }

        /// <summary>
        /// 防作弊图片
        /// </summary>
        public string cashierImg { get; set; }

        /// <summary>
        /// 离上次请求相差天数
        /// </summary>
        public int day { get; set; }


    }
}
