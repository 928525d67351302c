namespace PeltaLin.Domain.Objects
{
    public partial class QueryDiscardInventoriesRequestModel
    {
        /// <summary>
        /// Only the records of this cashier; null for all cashiers.
        /// </summary>
        public long? cashierUid { get; set; }

        /// <summary>
        /// Only records holding a product matching this keyword; null for all.
        /// </summary>
        public string productKeyword { get; set; }
    }
}
