namespace PeltaLin.Domain.Objects
{
    public partial class V_Ticket
    {
        /// <summary>
        /// The hand number (brand number) the order was given on the leisure board; carried to and from its
        /// held order.
        /// </summary>
        public string BrandNo { get; set; }

        /// <summary>
        /// Whether the ticket's brand number was taken from its held order.
        /// </summary>
        public bool IsBrandNo { get; set; }
    }
}
