namespace PeltaLin.Domain.Objects
{
    public partial class DiscardInventoryVo
    {
        /// <summary>
        /// The record this one corrects; null for a record that corrects none (the discard
        /// history refuses editing of a correcting record).
        /// </summary>
        public long? originalDiscardInventoryId { get; set; }

        /// <summary>
        /// How the record was sent (0 offline upload, 1 online approval), as in DiscardInventoryRequestModel.
        /// </summary>
        public int submitType { get; set; }
    }
}
