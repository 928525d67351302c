/*
 * Describes one barcode rule loaded from a data row: its id, name, rule text, optional weight and
 * amount accuracies, rule kind, and a list of input entries. Four constants give fixed Uid values
 * for built-in default rules.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class BarcodeRule
    {
        /// <summary>
        /// Fixed Uid values that name the built-in default rules.
        /// </summary>
        public const Int64 DefaultWeightBarcodeRuleUid = 202010271017L;
        public const Int64 DefaultBarcodeRuleUid = 202010271018L;
        public const Int64 DefaultSNBarcodeRuleUid = 202010271019L;
        public const Int64 DefaultPromotionComboGroupBarcodeRuleUid = 202010271020L;

        public Int64 Uid { get; set; }
        public String Name { get; set; }
        public String BarcodeRuleText { get; set; }
        public Int32? WeightAccuracy { get; set; }
        public Int32? AmountAccuracy { get; set; }
        public ProductBarcodeRuleType BarcodeType { get; set; }
        public IEnumerable<BarcodeInputEntry> Entries { get; set; }

        /// <summary>
        /// Builds a rule from a row by column name, with the Entries column parsed from JSON.
        /// WeightAccuracy and AmountAccuracy are not read here, so they stay null.
        /// </summary>
        public static BarcodeRule Create(DataRow row)
        {
            return new BarcodeRule()
            {
                BarcodeRuleText = row.GetValue<String>("BarcodeRuleText"),
                Name = row.GetValue<string>("Name"),
                Uid = row.GetValue<Int64>("Uid"),
                BarcodeType = row.GetValue<ProductBarcodeRuleType>("BarcodeType"),
                Entries = row.GetJsonValue<IEnumerable<BarcodeInputEntry>>("Entries")
            };
        }
    }

    public enum BarcodeInputEntry
    {
        Nomarl = 0
    }
}
