namespace PosTouch.P
{
    /// <summary>
    /// A key and its summed quantity: the receipt's nutrient table (DataTemp) groups the lines'
    /// nutrients by nutrient uid (pId) with their total quantity (qty).
    /// </summary>
    internal class q<TKey, TValue>
    {
        public q(TKey pId, TValue qty)
        {
            this.pId = pId;
            this.qty = qty;
        }

        public TKey pId { get; }

        public TValue qty { get; }
    }
}
