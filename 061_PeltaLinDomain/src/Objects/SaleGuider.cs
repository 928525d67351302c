/*
 * SaleGuider is a sales guide attached to a checkout, serialized with Newtonsoft.Json under
 * camel-case names and with GuiderType written as its enum name. ToString renders the guider in
 * one of three text modes. Equals compares uid, type, append mode and the ordered commission list.
 * ToMatchData gives the uid as the checkout key, and BuildGuider converts to the Guider type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PosCheckout;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class SaleGuider : IEquatable<SaleGuider>, ICheckoutKey
    {
        [JsonProperty("guiderUid")]
        public long GuiderUid { get; set; }

        [JsonProperty("guiderName")]
        public string GuiderName { get; set; }

        [JsonProperty("guiderJobNumber")]
        public string GuiderJobNumber { get; set; }

        [JsonProperty("guiderType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SaleGuiderType GuiderType { get; set; }

        [JsonProperty("appendMode")]
        public int AppendMode { get; set; }

        [JsonProperty("newSchemeCommissions")]
        public List<NewSchemeCommission> NewSchemeCommissions { get; set; }

        /// <summary>
        /// Marked JsonIgnore, so this computed text is not written to JSON and is rebuilt on every
        /// read.
        /// </summary>
        [JsonIgnore]
        public string JobNumberAndNameTxt => ToString(GuiderTextMode.JobNumberAndName);

        public override string ToString()
        {
            return ToString(GuiderTextMode.JobNumberAndName);
        }

        /// <summary>
        /// With name X and job number 12, JobNumberAndName gives "X/12", and an empty job number
        /// gives just "X". Any other mode value falls to that default branch.
        /// </summary>
        public string ToString(GuiderTextMode mode)
        {
            switch (mode)
            {
                case GuiderTextMode.JobNumber:
                    return GuiderJobNumber;
                case GuiderTextMode.Name:
                    return GuiderName;
                case GuiderTextMode.JobNumberAndName:
                default:
                    {
                        if (!string.IsNullOrEmpty(GuiderJobNumber))
                        {
                            return $"{GuiderName}/{GuiderJobNumber}";
                        }
                        return GuiderName;
                    }
            }
        }

        public bool Equals(SaleGuider other)
        {
            // A null other counts as equal when GuiderUid is 0, so a guider with uid 0 matches
            // having no guider at all.
            if (other == null)
                return GuiderUid == 0;

            if (GuiderUid != other.GuiderUid)
                return false;
            if (GuiderType != other.GuiderType)
                return false;
            if (AppendMode != other.AppendMode)
                return false;

            // The reference check comes after the scalar checks and only skips the list
            // comparison.
            if (ReferenceEquals(this, other))
                return true;

            // A null list and an empty list both count as 0, so they are treated as equal.
            var count = NewSchemeCommissions?.Count ?? 0;
            var otherCount = other.NewSchemeCommissions?.Count ?? 0;
            if (count != otherCount)
                return false;

            if (count == 0)
                return true;

            // Order-sensitive: the same commissions in a different order make the guiders unequal.
            return NewSchemeCommissions.SequenceEqual(other.NewSchemeCommissions, new NewSchemeCommission.NewSchemeCommissionEqualityComparer());
        }

        public class SaleGuiderEqualityComparer : IEqualityComparer<SaleGuider>
        {
            public bool Equals(SaleGuider x, SaleGuider y)
            {
                return x.Equals(y);
            }

            /// <summary>
            /// Hashes only GuiderUid, which is consistent because Equals returns false whenever the
            /// uids differ.
            /// </summary>
            public int GetHashCode(SaleGuider obj)
            {
                return obj.GuiderUid.GetHashCode();
            }
        }

        public string ToMatchData()
        {
            return GuiderUid.ToString();
        }

        /// <summary>
        /// Carries over only job number, uid and name, and always sets IsDesignated to false.
        /// GuiderType, AppendMode and the commissions are dropped.
        /// </summary>
        public Guider BuildGuider()
        {
            return new Guider
            {
                JobNumber = GuiderJobNumber,
                UId = GuiderUid,
                Name = GuiderName,
                IsDesignated = false
            };
        }
    }
}
