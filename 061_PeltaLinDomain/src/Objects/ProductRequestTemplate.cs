/*
 * Holds a product request template's settings and derives a reminder moment from its two reminder
 * strings.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class ProductRequestTemplate
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }

        public short? RequestQuantityType { get; set; }
        public int? ExpectDeliveryDay { get; set; }
        public string ReferParameters { get; set; }
        public short? RemindCycleType { get; set; }
        public string RemindCycleValue { get; set; }
        public string RemindTime { get; set; }
        public short Enable { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public DateTime UpdateDatetime { get; set; }

        /// <summary>
        /// 补货报货模板种类数
        /// </summary>
        public int TypeCount { get; set; }

        /// <summary>
        /// Parsed on every read and never stored: joins RemindCycleValue and RemindTime with a
        /// space and parses the result with DateTime.TryParse under the current culture. Returns
        /// null when either part is null or empty, or when the joined text does not parse.
        /// </summary>
        public DateTime? RemindDateTime
        {
            get
            {
                if (!String.IsNullOrEmpty(RemindCycleValue) && !String.IsNullOrEmpty(RemindTime) && DateTime.TryParse(RemindCycleValue + " " + RemindTime, out DateTime remindTime))
                    return remindTime;
                else
                    return null;
            }
        }
    }
}
