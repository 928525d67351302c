using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Row of productPackageMapping: a package mapped to a product or to a promotion rule (combo
    /// group); promotioncombogroupUid is filled when the mapping was found through a combo group.
    /// </summary>
    [Serializable]
    public class ProductPackageMapping
    {
        public long uid { get; set; }

        public long packageUid { get; set; }

        public long productUid { get; set; }

        public long promotionRuleUid { get; set; }

        public long promotioncombogroupUid { get; set; }

        public static ProductPackageMapping Create(DataRow row)
        {
            return new ProductPackageMapping
            {
                uid = row.GetValue<long>("uid"),
                packageUid = row.GetValue<long>("packageUid"),
                productUid = row.GetValue<long>("productUid"),
                promotionRuleUid = row.GetValue<long>("promotionRuleUid"),
                promotioncombogroupUid = row.GetValue<long>("promotioncombogroupUid"),
            };
        }
    }
}
