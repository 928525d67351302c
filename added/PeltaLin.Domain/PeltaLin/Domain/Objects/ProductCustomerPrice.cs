using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A member price of a product (row of productCustomerPrice), set for a customer category, for
    /// one customer (customerUid above 0), or both.
    /// </summary>
    [Serializable]
    public class ProductCustomerPrice
    {
        public long ProductUid { get; set; }
        public long CategoryUid { get; set; }
        public long CustomerUid { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// Name of the customer category, when the query joins customerCategory.
        /// </summary>
        public string CategoryName { get; set; }

        public static ProductCustomerPrice Create(DataRow row)
        {
            return new ProductCustomerPrice
            {
                ProductUid = row.GetValue<long>("productUid"),
                CategoryUid = row.GetValue<long>("categoryUid"),
                CustomerUid = row.GetValue<long>("customerUid"),
                Price = row.GetValue<decimal>("price"),
            };
        }

        public static ProductCustomerPrice CreateProductWithCategoryName(DataRow row)
        {
            var price = Create(row);
            price.CategoryName = row.GetValue<string>("categoryName", null);
            return price;
        }
    }
}
