/*
 * Carries one coupon's name, code, numeric fields and optional validity window, where a null
 * BeginTime or EndTime means no value is set.
 */
using System;
using Newtonsoft.Json;
namespace PeltaLin.Domain.Objects
{
    [Serializable()]
    public class CouponDto
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public int sourceType { get; set; }

        public Int64 CouponUId { get; set; }
        public Nullable<DateTime> BeginTime { get; set; }
        public Nullable<DateTime> EndTime { get; set; }
        public int Flag { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property when writing and reading JSON.
        /// </summary>
        [JsonIgnore]
        public CouponCode CouponCode { get; set; }
    }
}
