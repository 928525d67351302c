namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 查询会员绑定的储值卡
    /// </summary>
    [Serializable]
    public class QueryCustomerBindPrepaidCardsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 会员UID
        /// </summary>
        public long customerUid { get; set; }
    }
}
