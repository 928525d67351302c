using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class Ticket
    {
        /// <summary>The shopping cards the ticket was paid with and what each paid (printed on the receipt).</summary>
        public List<ShoppingCardUsage> ShoppingCardUsageLogs { get; set; }
    }
}
