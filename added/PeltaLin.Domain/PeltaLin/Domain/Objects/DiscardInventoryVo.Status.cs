namespace PeltaLin.Domain.Objects
{
    public partial class DiscardInventoryVo
    {
        /// <summary>
        /// The record's state as the server sends it; StocktakingPendingDocumentPolicy counts a
        /// record in state 1 (PendingDiscardInventoryStatus) as not yet finished.
        /// </summary>
        public int status { get; set; }
    }
}
