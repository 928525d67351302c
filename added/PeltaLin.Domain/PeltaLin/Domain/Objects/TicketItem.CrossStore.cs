using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class TicketItem
    {
        /// <summary>
        /// 跨店厨打: the printers a web order's line was sent to by hand (the web order module's
        /// cross-store print); null when it goes to its usual printers.
        /// </summary>
        public List<UserPrinter> PrintCrossStore { get; set; }
    }
}
