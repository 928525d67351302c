namespace PosTouch._Model.NAPI
{
    /// <summary>
    /// 根据customerUid查询卡项剩余次数
    /// </summary>
    class QueryCardRemainTimesRequestModel : BaseApiModel
    {
        /// <summary>
        /// 客户uid
        /// </summary>
        public long customerUid { get; set; }
    }
}
