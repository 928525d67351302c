using System;
using System.Collections.Generic;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request body for setting several prepaid card balances in one batch.
    /// </summary>
    [Serializable]
    public class BatchChangePrepaidCardBalanceRequestModel : BaseApiModel
    {
        /// <summary>
        /// 储值卡批量改余额对象
        /// </summary>
        public BatchChangePrepaidCardBalanceInfo changeBalanceDto { get; set; }
    }

    [Serializable]
    public class BatchChangePrepaidCardBalanceInfo
    {
        /// <summary>
        /// 批量改余额的储值卡信息
        /// </summary>
        public List<BatchChangePrepaidCardInfo> changeCards { get; set; }
        /// <summary>
        /// 本次批量修改余额唯一uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 批量修改余额操作员Uid
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 导购员uid
        /// 提成规则batchChangeBalance
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }

    [Serializable]
    public class BatchChangePrepaidCardInfo
    {
        /// <summary>
        /// 储值卡uid
        /// </summary>
        public long cardUid { get; set; }
        /// <summary>
        /// 变更之后的余额
        /// </summary>
        public decimal balanceAfterChange { get; set; }
    }
}
