/*
 * Holds a pay method merge setting: four pay method codes, a display name, a short merge flag, a
 * user id, a uid and two timestamps. Create copies these from matching DataRow columns. mergeItems
 * is excluded from JSON and is not filled by Create, so it stays null until other code assigns a
 * sequence of PaymethodMergeItem.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PaymethodMergeSetting
    {
        /// <summary>
        /// The explicit 0 matches the default for long.
        /// </summary>
        public long uid { set; get; } = 0;
        public int userId { set; get; }
        public int wxpayMethodCode { set; get; }
        public int alipayPayMethodCode { set; get; }
        public int unionpayMethodCode { set; get; }
        public int eRMBpayMethodCode { set; get; }
        public string showName { set; get; } = null;
        public short merge { set; get; }
        public DateTime createDateTime { set; get; }
        public DateTime sysUpdateTime { set; get; }
        [JsonIgnore]//是个扩展属性，不直接序列化
        public IEnumerable<PaymethodMergeItem> mergeItems { set; get; } = null;

        /// <summary>
        /// Column names must match the strings below exactly as written; the values are converted
        /// through the GetValue extension to each property's type.
        /// </summary>
        internal static PaymethodMergeSetting Create(DataRow row)
        {
            var obj = new PaymethodMergeSetting()
            {
                uid = row.GetValue<long>("uid"),
                userId = row.GetValue<int>("userId"),
                wxpayMethodCode = row.GetValue<int>("wxpayMethodCode"),
                alipayPayMethodCode = row.GetValue<int>("alipayPayMethodCode"),
                unionpayMethodCode = row.GetValue<int>("unionpayMethodCode"),
                eRMBpayMethodCode = row.GetValue<int>("eRMBpayMethodCode"),
                createDateTime = row.GetValue<DateTime>("createDateTime"),
                sysUpdateTime = row.GetValue<DateTime>("sysUpdateTime"),
                merge = row.GetValue<short>("merge"),
                showName = row.GetValue<string>("showName")
            };

            return obj;
        }
    }
}
