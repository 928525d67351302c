/*
 * Defines a subsidy rule and its spending limits and builds it from a DataRow. Create reads each
 * column through the typed GetValue extension. It also turns the limitSubsidySettingJson text
 * column into a SubsidyLimitAmountModel with JsonHelper, so the row stores the limits as JSON
 * while the object exposes them as typed fields.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using PeltaLin.Core.Json;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 补贴规则
    /// </summary>
    [Serializable]
    public class Subsidyrule
    {
        /// <summary>
        /// 主键id
        /// </summary>
        public long? id { get; set; }
        public long userId { get; set; }
        public long uid { get; set; }
        /// <summary>
        /// 规则名称
        /// </summary>
        public string ruleName { get; set; }
        /// <summary>
        /// 补贴类型 1次数2额度
        /// </summary>
        public int ruleType { get; set; }
        /// <summary>
        /// 补贴额度/次数
        /// </summary>
        public decimal subsidyAmount { get; set; }
        /// <summary>
        /// 补贴限制天数：补贴规则生效的时间周期（为空则为无限制） 
        /// </summary>
        public int? subsidyDay { get; set; }
        /// <summary>
        /// 补贴重置时间：补贴上限按此时间周期重置（为空不重置）
        /// </summary>
        public int? resetSubsidies { get; set; }
        /// <summary>
        /// 是否采用整单补贴 0否 1是
        /// </summary>
        public int isWhole { get; set; }
        /// <summary>
        /// 限制补贴额度设置
        /// </summary>
        public SubsidyLimitAmountModel limitSubsidySettingJson { get; set; }
        public int enable { get; set; }
        public DateTime createdDateTime { get; set; }
        public DateTime sysUpdateDatetime { get; set; }

        /// <summary>
        /// id, subsidyDay and resetSubsidies are read as nullable types so a database null can map
        /// to null. The other columns are read as value types, and the JSON column is parsed inside
        /// the same initializer before the object is returned.
        /// </summary>
        public static Subsidyrule Create(DataRow row)
        {

            var data = new Subsidyrule()
            {
                id = row.GetValue<long?>("id"),
                userId = row.GetValue<long>("userId"),
                uid = row.GetValue<long>("uid"),
                ruleName = row.GetValue<string>("ruleName"),
                ruleType = row.GetValue<int>("ruleType"),
                subsidyAmount = row.GetValue<decimal>("subsidyAmount"),
                subsidyDay = row.GetValue<int?>("subsidyDay"),
                resetSubsidies = row.GetValue<int?>("resetSubsidies"),
                isWhole = row.GetValue<int>("isWhole"),
                limitSubsidySettingJson = JsonHelper.ToObject<SubsidyLimitAmountModel>(row.GetValue<string>("limitSubsidySettingJson")),
                enable = row.GetValue<int>("enable"),
                createdDateTime = row.GetValue<DateTime>("createdDateTime"),
                sysUpdateDatetime = row.GetValue<DateTime>("sysUpdateDatetime")
            };
            return data;
        }

    }
    /// <summary>
    /// Holds the limits parsed from a rule's JSON column. Each per-period amount is nullable, so a
    /// key missing from the JSON leaves it null, keeping "not set" apart from 0.
    /// </summary>
    public class SubsidyLimitAmountModel
    {
        /// <summary>
        /// 限制类型：1 不限制 2 自定义金额 3 跟随补贴上限
        /// </summary>
        public int limitType { get; set; }
        /// <summary>
        /// 每日限制额度
        /// </summary>
        public decimal? dayLimitAmount { get; set; }
        /// <summary>
        /// 早餐限制额度
        /// </summary>
        public decimal? breakfastLimitAmount { get; set; }
        /// <summary>
        /// 午餐限制额度
        /// </summary>
        public decimal? lunchLimitAmount { get; set; }
        /// <summary>
        /// 晚餐限制额度
        /// </summary>
        public decimal? supperLimitAmount { get; set; }
        /// <summary>
        /// 宵夜限制额度
        /// </summary>
        public decimal? nightmealLimitAmount { get; set; }
    }
}
