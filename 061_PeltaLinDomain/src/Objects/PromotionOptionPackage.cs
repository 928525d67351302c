/*
 * Holds a combo option package (its name, order and option quantity) and builds it from a DataRow.
 * Create reads the generic uid column, which PromotionComboProduct replaces with its own column
 * for joined rows.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public partial class PromotionOptionPackage
    {
        public long Uid { get; set; }
        public decimal? OptionQuantity { get; set; }
        public string PackageName { get; set; }
        public int? PackageOrder { get; set; }

        public static PromotionOptionPackage Create(DataRow row)
        {
            var pop = new PromotionOptionPackage
            {
                OptionQuantity = row.GetNullableValue<decimal>("optionQuantity", null),
                PackageName = row.GetValue<string>("packageName", null),
                PackageOrder = row.GetNullableValue<int>("packageOrder", null),
                Uid = row.GetValue<long>("uid", 0),
            };
            return pop;
        }
    }
}
