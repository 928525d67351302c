namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What the kitchen ticket reads of a parked-order line beside its columns: the standard package
    /// (set meal) it belongs to and the quantity it had before its last change.
    /// </summary>
    public partial class HangOrderItem
    {
        public TicketItemStandardPackage StandardPackage { get; set; }

        public decimal HistoryQuantity { get; set; }
    }
}
