namespace PeltaLin.Domain.Objects
{
    // The kinds and states of a store's service fee rule (UserServiceFeeConfig.FeeType, Status,
    // FeeCalcMode, FeeTimeType/TieredModeTimeType) as 061 ServiceFeeServices and the table pages
    // compare them. No part holds their numbers; 0 is "no fee" (a FeeType of 0 charges nothing),
    // the others follow in the order the fee calculation lists them.

    /// <summary>服务费类型</summary>
    public enum ServiceFeeType
    {
        /// <summary>不收服务费</summary>
        None = 0,
        /// <summary>固定金额</summary>
        Fee = 1,
        /// <summary>按消费金额百分比</summary>
        Percent = 2,
        /// <summary>按人数</summary>
        PersonFee = 3,
        /// <summary>按时长</summary>
        TimeFee = 4,
        /// <summary>手动录入</summary>
        ManualDiscount = 5,
    }

    /// <summary>服务费规则状态</summary>
    public enum ServiceFeeStatus
    {
        /// <summary>停用</summary>
        NotUsed = 0,
        /// <summary>启用</summary>
        Used = 1,
    }

    /// <summary>按时长计费的计算方式（空值按 Mode1）</summary>
    public enum FeeCalcMode
    {
        /// <summary>按单位时长计费</summary>
        Mode1 = 1,
        /// <summary>阶梯计费</summary>
        Mode2 = 2,
    }

    /// <summary>计费时间单位</summary>
    public enum TimeType
    {
        /// <summary>分钟</summary>
        Minute = 1,
        /// <summary>小时</summary>
        Hour = 2,
    }
}
