namespace PeltaLin.CashierManagerModule.Models
{
    /// <summary>
    /// The outcome of a granted permission request: the cashier who granted it and that cashier's
    /// discount limits (from the cashier's extension record), which ModuleMain hands back to the
    /// requester.
    /// </summary>
    public class CashierAuthResult
    {
        public long CashierUid { get; set; }

        /// <summary>
        /// Lowest discount rate the granting cashier may give, as a percentage (77 means 77%); null
        /// means no limit.
        /// </summary>
        public int? LowestDiscount { get; set; }

        /// <summary>
        /// Largest discount amount the granting cashier may give; null means no limit.
        /// </summary>
        public decimal? LowestDiscountPrice { get; set; }
    }
}
