/*
 * Describes user service-fee rules: a fee configuration with type, value, time basis, cap, free
 * and time conditions and an effective window. It also holds time-tier rows, links from a config
 * to a table, and free-condition pairs.
 */
using System;
using PeltaLin.Infrastructure.Extensions;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserServiceFeeConfig
    {
        public long Uid { get; set; }
        public int UserId { get; set; }

        public string Name { get; set; }
        public int FeeType { get; set; }
        public decimal FeeValue { get; set; }
        public int FeeTimeType { get; set; }
        public decimal FeeTimeValue { get; set; }
        public decimal MaxFeeValue { get; set; }
        /// <summary>
        /// The free and time conditions are plain strings; nothing in this class parses them into
        /// the condition types below.
        /// </summary>
        public string FreeCondition { get; set; }
        public string EffectiveWeekDays { get; set; }
        public DateTime? EffectiveBeginTime { get; set; }
        public DateTime? EffectiveEndTime { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Nullable unlike the other integer codes, so an unset mode can be told apart from 0.
        /// </summary>
        public int? FeeCalcMode { get; set; }
        public int TieredModeTimeType { get; set; }
        public string FeeCalcTimeCondition { get; set; }
        public string FeeCalcOverTimeCondition { get; set; }
    }

    [Serializable]
    public class TimeCondition
    {
        public int min { get; set; }
        /// <summary>
        /// max is nullable while min is not, so a tier can leave its upper bound open.
        /// </summary>
        public int? max { get; set; }
        public decimal fee { get; set; }
    }
    [Serializable]
    public class UserServiceFeeForTable
    {
        public long Id { get; set; }
        public long ConfigUserId { get; set; }
        /// <summary>
        /// A config and a table are each identified by both a user id and a uid.
        /// </summary>
        public long ConfigUid { get; set; }
        public long TableUserId { get; set; }
        public long TableUid { get; set; }
    }
    [Serializable]
    public class UserServiceFeeFreeCondition
    {
        public string condition { get; set; }
        public string value { get; set; }
    }
}
