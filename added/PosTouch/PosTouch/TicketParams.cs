namespace PosTouch
{
    /// <summary>Fixed values of the ticket lines.</summary>
    public static class TicketParams
    {
        /// <summary>
        /// The products of the fee lines a restaurant order carries (their uids are the ones the checkout and the
        /// pre-order ticket treat as fees): the service fee, and the per-table fee the linked tables' order adds
        /// (the seat fee line, Product.BuildSeatFee).
        /// </summary>
        public enum SpecialTicketProduct : long
        {
            Service = 88881238886947888L,
            LorroDorAdditionFee = PeltaLin.Domain.Objects.Product.SeatFeeProductUid
        }
    }
}
