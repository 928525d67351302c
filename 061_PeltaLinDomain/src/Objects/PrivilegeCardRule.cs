/*
 * Defines a privilege card type, with its sale window, validity, price and sales limits, and
 * builds one from a System.Data.DataRow through the row extension readers, so query results can be
 * turned into rule objects one row at a time.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 会员卡定义
    /// </summary>
    [Serializable]
    public class PrivilegeCardRule
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 卡名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 有效期（天）
        /// </summary>
        public int avaliableDays { get; set; }

        /// <summary>
        /// 售卡开始时间
        /// </summary>
        public DateTime? sellStartTime { get; set; }

        /// <summary>
        /// 售卡结束时间
        /// </summary>
        public DateTime? sellEndTime { get; set; }

        /// <summary>
        /// 有效开始时间
        /// </summary>
        public DateTime? avaliableBeginTime { get; set; }

        /// <summary>
        /// 有效结束时间
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal sellPrice { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int? enable { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 每人限购
        /// </summary>
        public int sellPersonLimit { get; set; }

        /// <summary>
        /// 最大销售量
        /// </summary>
        public int maxQuantity { get; set; }

        /// <summary>
        /// 已售量
        /// </summary>
        public int soldQuantity { get; set; }

        /// <summary>
        /// 有效类型
        /// </summary>
        public int avaliableType { get; set; }

        /// <summary>
        /// 几天后生效
        /// </summary>
        public int avaliableAfterDays { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string paymethods { get; set; }

        /// <summary>
        /// Maps a single row to a rule by reading each column whose name matches the string given.
        /// Renaming a column in the query or a string here breaks the mapping for that value. Each
        /// assignment stands alone, so the order of the initializers has no effect on the result.
        /// </summary>
        public static PrivilegeCardRule Creat(System.Data.DataRow row)
        {
            // Value-type columns are read with GetValue and a typed zero second argument (0L, 0 or
            // 0m), and strings pass null. The dates and enable use GetNullableValue with null,
            // matching their nullable property types; for example, enable is int?, so it is read
            // with GetNullableValue<int> rather than GetValue<int>.
            return new PrivilegeCardRule
            {
                uid = row.GetValue("uid", 0L),
                userId = row.GetValue("userId", 0L),
                name = row.GetValue<string>("name", null, null),
                avaliableDays = row.GetValue<int>("avaliableDays", 0, null),
                sellStartTime = row.GetNullableValue<DateTime>("sellStartTime", null, null),
                sellEndTime = row.GetNullableValue<DateTime>("sellEndTime", null, null),
                sellPrice = row.GetValue<decimal>("sellPrice", 0m, null),
                avaliableBeginTime = row.GetNullableValue<DateTime>("avaliableBeginTime", null, null),
                avaliableEndTime = row.GetNullableValue<DateTime>("avaliableEndTime", null, null),
                enable = row.GetNullableValue<int>("enable", null, null),
                description = row.GetValue<string>("description", null, null),
                sellPersonLimit = row.GetValue<int>("sellPersonLimit", 0, null),
                maxQuantity = row.GetValue<int>("maxQuantity", 0, null),
                soldQuantity = row.GetValue<int>("soldQuantity", 0, null),
                avaliableType = row.GetValue<int>("avaliableType", 0, null),
                avaliableAfterDays = row.GetValue<int>("avaliableAfterDays", 0, null),
                paymethods = row.GetValue<string>("paymethods", null, null)
            };
        }
    }
}
