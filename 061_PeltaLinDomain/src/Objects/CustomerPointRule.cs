/*
 * Holds a point reward and exchange rule and builds it from a data table row. Create reads each
 * column by name through the GetValue and GetNullableValue extensions from
 * PeltaLin.Infrastructure.Extensions and fills the property of the same name. Apart from that, the
 * class has no logic.
 */
using System;
using PeltaLin.Infrastructure.Extensions;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerPointRule
    {
        public long uid { get; set; }

        public long userId { get; set; }

        public int enablePointReward { get; set; }

        public int pointRewardType { get; set; }

        public decimal pointRewardRequiredAmount { get; set; }

        public decimal amountExchangePoint { get; set; }

        public int enablePointExchange { get; set; }

        public int pointExchangeType { get; set; }

        public decimal pointExchangeAmount { get; set; }

        public decimal amountToExchange { get; set; }

        public decimal pointExchangeOneProduct { get; set; }

        public int barcodeProductPoint { get; set; }

        /// <summary>
        /// The three nullable int fields stay null when unset, while the non-nullable ints above
        /// default to 0.
        /// </summary>
        public int? shortfallExchangeable { get; set; }

        public int? enableLimitDate { get; set; }

        public int? limitDateType { get; set; }

        public string limitDate { get; set; }

        /// <summary>
        /// This is internal, so only code in the same assembly can build a rule from a row. The
        /// column name strings are separate from the property names: renaming a property does not
        /// change the column it reads, and each string must match a column in the row.
        /// </summary>
        internal static CustomerPointRule Create(System.Data.DataRow row)
        {
            // The nullable columns go through GetNullableValue so the int? properties can receive
            // null. limitDate is read as a plain string with GetValue<string>.
            return new CustomerPointRule
            {
                amountExchangePoint = row.GetValue<decimal>("amountExchangePoint"),
                amountToExchange = row.GetValue<decimal>("amountToExchange"),
                barcodeProductPoint = row.GetValue<int>("barcodeProductPoint"),
                enablePointExchange = row.GetValue<int>("enablePointExchange"),
                enablePointReward = row.GetValue<int>("enablePointReward"),
                pointExchangeAmount = row.GetValue<decimal>("pointExchangeAmount"),
                pointExchangeOneProduct = row.GetValue<decimal>("pointExchangeOneProduct"),
                pointExchangeType = row.GetValue<int>("pointExchangeType"),
                pointRewardRequiredAmount = row.GetValue<decimal>("pointRewardRequiredAmount"),
                pointRewardType = row.GetValue<int>("pointRewardType"),
                shortfallExchangeable = row.GetNullableValue<int>("shortfallExchangeable"),
                uid = row.GetValue<long>("uid"),
                userId = row.GetValue<long>("userId"),
                enableLimitDate = row.GetNullableValue<int>("enableLimitDate"),
                limitDateType = row.GetNullableValue<int>("limitDateType"),
                limitDate = row.GetValue<string>("limitDate"),
            };
        }
    }
}
