namespace PeltaLin.CashierManagerModule.Models
{
    /// <summary>
    /// The answer of the store app to a permission request sent from the till (queried by batch
    /// number): State 1 granted (with the granting cashier and limits), 2 refused; any other
    /// value means still waiting.
    /// </summary>
    public class MyStoreCashierAuthResult
    {
        public int State { get; set; }

        public long CashierUid { get; set; }

        public int? LowestDiscount { get; set; }

        public decimal? LowestDiscountPrice { get; set; }
    }
}
