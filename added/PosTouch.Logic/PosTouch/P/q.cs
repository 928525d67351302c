namespace PosTouch.P
{
    /// <summary>
    /// A nutrient's total over the ticket's lines (DataTemp's nutrient table groups the lines' nutrients
    /// into one pair per nutrient): the nutrient uid and the summed quantity. Held in no part: written
    /// from DataTemp, which names the pair q.
    /// </summary>
    internal sealed class q<TId, TQty>
    {
        public q(TId pId, TQty qty)
        {
            this.pId = pId;
            this.qty = qty;
        }

        public TId pId { get; }

        public TQty qty { get; }
    }
}
