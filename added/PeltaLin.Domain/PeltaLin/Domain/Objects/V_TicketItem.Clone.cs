namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>
        /// A copy of the line (its values; the product, package and lists it refers to are shared). With
        /// withNewBatchAddUid the copy is a line of its own (a new batch uid), else it keeps the line's.
        /// </summary>
        public V_TicketItem Clone(bool withNewBatchAddUid)
        {
            var clone = (V_TicketItem)MemberwiseClone();
            if (withNewBatchAddUid)
            {
                clone.BatchAddUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            }
            return clone;
        }
    }
}
