/*
 * Serializable entry tying a product to a sort order, enable flag, operating cashier, creation
 * time and combo group data. CreateProductRapiCashier builds one from a DataRow, reading each
 * column under the same name as its property with GetValue.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductRapiCashier
    {
        public long UId { get; set; }
        public long ProductUId { get; set; }
        public int? Sort { get; set; }
        public int Enable { get; set; }
        public long OperateCashierUId { get; set; }
        public DateTime CreateTime { get; set; }
        public int? IsComboGroupProduct { get; set; }
        public long PromotionComboGroupUId { get; set; }
        public int? IsPassProduct { get; set; }

        public static ProductRapiCashier CreateProductRapiCashier(DataRow row)
        {
            // Sort, IsComboGroupProduct and IsPassProduct are read as int? so their columns may
            // hold null.
            return new ProductRapiCashier()
            {
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                Enable = row.GetValue<int>("Enable"),
                IsComboGroupProduct = row.GetValue<int?>("IsComboGroupProduct"),
                OperateCashierUId = row.GetValue<long>("OperateCashierUId"),
                ProductUId = row.GetValue<long>("ProductUId"),
                Sort = row.GetValue<int?>("Sort"),
                UId = row.GetValue<long>("UId"),
                PromotionComboGroupUId = row.GetValue<long>("PromotionComboGroupUId"),
                IsPassProduct = row.GetValue<int?>("IsPassProduct"),
            };
        }
    }
}
