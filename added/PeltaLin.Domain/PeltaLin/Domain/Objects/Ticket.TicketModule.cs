namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Ticket fields the ticket module (063) names and no ticket file holds: the server's generate
    /// context (JSON) and the business amounts a refund ticket takes from its sale.
    /// </summary>
    public partial class Ticket
    {
        public string contextJsonStr { get; set; }

        public decimal? totalBusiMoney { get; set; }

        public decimal? totalBusiDiscountMoney { get; set; }
    }
}
