/*
 * Pairs a ticket uid with one extra invoice-number string and carries no behaviour.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    public class TicketExt
    {
        public long TicketUid { get; set; }
        /// <summary>
        /// 外部系统的发票号码
        /// </summary>
        public string FjInvoiceNo { get; set; }
    }
}
