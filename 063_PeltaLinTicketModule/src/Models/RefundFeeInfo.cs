/*
 * Holds the fee amounts refunded with a return, plus a nested meal fee breakdown. Each fee is
 * nullable, so a fee that is absent can be told apart from one that is zero; the sum and the text
 * form both rely on that.
 */
using System.Linq;
using System.Text;

namespace PeltaLin.TicketModule.Models
{
    public class RefundFeeInfo
    {
        public decimal? TaxFee { get; set; }
        public decimal? OriginTaxFee { get; set; }
        public decimal? ShippingFee { get; set; }
        public decimal? OriginShippingFee { get; set; }
        public decimal? ServiceFee { get; set; }
        public decimal? OriginServiceFee { get; set; }
        public decimal? PackagingFee { get; set; }


        public MealFeeInfo MealFee { get; set; }

        public decimal GetTotalRefundAmount()
        {
            // Missing fees count as zero, and the Origin* amounts are not part of the total. For
            // example, TaxFee 2, ServiceFee null and MealFee.TotalAmount 5 give 7.
            return (TaxFee ?? 0m) +
                   (ShippingFee ?? 0m) +
                   (ServiceFee ?? 0m) +
                   (PackagingFee ?? 0m) +
                   (MealFee?.TotalAmount ?? 0m);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only fees that have a value are listed, so an empty string means no fee was set.
            if (TaxFee.HasValue)
            {
                sb.Append($"餐位费：{TaxFee};");
            }
            if (ShippingFee.HasValue)
            {
                sb.Append($"运费：{ShippingFee};");
            }
            if (ServiceFee.HasValue)
            {
                sb.Append($"服务费：{ServiceFee};");
            }
            if (PackagingFee.HasValue)
            {
                sb.Append($"打包费：{PackagingFee};");
            }
            // The meal fee is printed whenever the object exists, even when its total is zero.
            if (MealFee != null)
            {
                sb.Append($"餐位费：{MealFee.TotalAmount};");
            }

            return sb.ToString();
        }

        public class MealFeeInfo
        {
            public decimal TotalAmount { get; set; }
            public decimal Quantity { get; set; }
            public decimal? OriginTotalAmount { get; set; }
        }
    }
}
