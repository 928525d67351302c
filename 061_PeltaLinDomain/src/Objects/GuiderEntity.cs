/*
 * Commission settings for a guider on a sale. CommissionForManual holds manually entered
 * performance and commission figures, and NewSchemeCommission wraps one of them together with the
 * guider type and the rule source. Both compare by value through IEquatable and build an
 * ICheckoutKey string through ToMatchData, which joins their fields with dashes. The nested
 * comparer in NewSchemeCommission supplies the hash used when these values go into sets or
 * dictionary keys.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PosCheckout;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 手动设置时的佣金结构
    /// </summary>
    [Serializable]
    public class CommissionForManual : IEquatable<CommissionForManual>, ICheckoutKey
    {
        [JsonProperty("performancePercent")]
        public decimal PerformancePercent { get; set; }

        [JsonProperty("performanceAmount")]
        public decimal PerformanceAmount { get; set; }

        [JsonProperty("commionPercent")]
        public decimal? CommionPercent { get; set; }

        [JsonProperty("commionAmount")]
        public decimal? CommionAmount { get; set; }

        /// <summary>
        /// Compares all four figures. For the nullable commission fields two nulls count as equal,
        /// but null against a value does not.
        /// </summary>
        public bool Equals(CommissionForManual other)
        {
            if (other == null)
                return false;

            if (PerformanceAmount != other.PerformanceAmount)
                return false;
            if (PerformancePercent != other.PerformancePercent)
                return false;
            if (CommionPercent != other.CommionPercent)
                return false;
            if (CommionAmount != other.CommionAmount)
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CommissionForManual);
        }

        public override int GetHashCode()
        {
            // An empty nullable hashes to 0, so a null commission field adds nothing to the sum.
            return PerformancePercent.GetHashCode() + PerformanceAmount.GetHashCode() + CommionPercent.GetHashCode() + CommionAmount.GetHashCode();
        }

        public string ToMatchData()
        {
            // A null field prints as empty text: amount 10, percent 0.5 and both commission fields
            // null give "10-0.5--".
            return $"{PerformanceAmount}-{PerformancePercent}-{CommionPercent}-{CommionAmount}";
        }
    }

    /// <summary>
    /// 一个佣金规则的主要结算信息
    /// </summary>
    [Serializable]
    public class NewSchemeCommission : IEquatable<NewSchemeCommission>, ICheckoutKey
    {
        [JsonProperty("commissionForManual")]
        public CommissionForManual CommissionForManual { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum as its name rather than its number, and the same
        /// applies to the rule source below.
        /// </summary>
        [JsonProperty("guiderType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SaleGuiderType GuiderType { get; set; }

        [JsonProperty("commissionRuleSourceType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CommissionRuleSourceType? CommissionRuleSourceType { get; set; }

        /// <summary>
        /// 售价区的职位UIDs， 若为null，  则意味所有端都开放所有售价区
        /// </summary> 
        public List<long> guiderPositionUids { get; set; }

        /// <summary>
        /// Type and source are checked first, and the same instance returns true only after both
        /// pass. When this side has no CommissionForManual the result is false, and
        /// guiderPositionUids plays no part in the comparison.
        /// </summary>
        public bool Equals(NewSchemeCommission other)
        {
            if (other == null)
                return false;

            if (GuiderType != other.GuiderType)
                return false;

            if (CommissionRuleSourceType != other.CommissionRuleSourceType)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (CommissionForManual != null)
                return CommissionForManual.Equals(other.CommissionForManual);

            return false;
        }

        public class NewSchemeCommissionEqualityComparer : System.Collections.Generic.IEqualityComparer<NewSchemeCommission>
        {
            public bool Equals(NewSchemeCommission x, NewSchemeCommission y)
            {
                return x.Equals(y);
            }

            /// <summary>
            /// Source becomes 1 when it is absent and is then scaled by 10000, and a missing manual
            /// commission adds 100000. For example, a source that casts to 2, a GuiderType that
            /// casts to 1 and no manual part give 20000 + 1 + 100000 = 120001.
            /// </summary>
            public int GetHashCode(NewSchemeCommission obj)
            {
                if (obj == null)
                    return 0;

                var source = 1;

                if (obj.CommissionRuleSourceType.HasValue)
                {
                    source = (int)obj.CommissionRuleSourceType.Value;
                }
                source *= 10000;
                return (int)obj.GuiderType + source + (obj.CommissionForManual?.GetHashCode() ?? 100000);
            }
        }

        public string ToMatchData()
        {
            // GuiderType and the source print as enum names, and an absent source prints as empty
            // text. The last part comes from the ToMatchDataEx extension on CommissionForManual.
            return $"{GuiderType}-{CommissionRuleSourceType}-{CommissionForManual.ToMatchDataEx()}";
        }
    }
}
