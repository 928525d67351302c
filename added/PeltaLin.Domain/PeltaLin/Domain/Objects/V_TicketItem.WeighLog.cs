using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>
        /// Serials of the weigh logs (barcode-scale labels) this line was sold from; the LCD monitor
        /// service shows the last one in place of the product's barcode.
        /// </summary>
        public List<string> tagWeighLogSns { get; set; }
    }
}
