namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrder
    {
        /// <summary>The customer's name on the held order's card (leisure board); empty for a walk-in customer.</summary>
        public string CustomerName { get; set; }

        /// <summary>The customer's level (1, 2, 3 ... ; null or 0 for none), which picks the card's badge.</summary>
        public int? CustomerLevel { get; set; }

        /// <summary>The name of the customer's level.</summary>
        public string CustomerLevelName { get; set; }
    }
}
