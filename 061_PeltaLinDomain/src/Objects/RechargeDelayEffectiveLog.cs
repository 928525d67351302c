/*
 * Logs one recharge whose money and gift money take effect later, as a plain serializable record
 * with decimal amounts and integer status codes whose values are not defined here.
 */
namespace PeltaLin.Domain.Objects
{
    using System;

    [Serializable]
    public class RechargeDelayEffectiveLog
    {
        public long id { get; set; }

        public long userId { get; set; }

        // 唯一ID
        public long uid { get; set; }

        public long customerUserId { get; set; }

        //导入时的会员ID
        public long customerUid { get; set; }

        // 延迟到账金额
        public decimal delayRechargeMoney { get; set; }

        // 延迟赠送金额
        public decimal delayGiftMoney { get; set; }



        // 延迟到账时间
        public DateTime delayRechargeTime { get; set; }

        // 延迟状态
        public int delayRechargeStatus { get; set; }

        /// <summary>
        /// Long UID of a related recharge log entry; nothing here resolves it.
        /// </summary>
        public long rechargeLogUid { get; set; }

        public DateTime sysCreateTime { get; set; }

        public DateTime sysUpdateTime { get; set; }
        // 执行状态
        public int jobExecuteStatus { get; set; }

        public DateTime jobUpdateTime { get; set; }
    }
}
