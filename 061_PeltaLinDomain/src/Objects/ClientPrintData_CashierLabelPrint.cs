/*
 * Carries the input for a cashier label print job, and GetPrintTypeInfo returns a fixed Chinese
 * label that names the print type.
 */
namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;

    /// <summary>
    /// The existing comments say items come either from PrintPendingOrderItemUids or from Ticket
    /// and PrintTicketItems, but nothing in this class enforces that choice.
    /// </summary>
    public class ClientPrintData_CashierLabelPrint : IClientPrintData
    {
        public string GetPrintTypeInfo()
        {
            return "收银标签";
        }

        /// <summary>
        /// 桌号
        /// </summary>
        public string Tablet { get; set; }

        /// <summary>
        /// 顾客userId
        /// </summary>
        public long CustomerUid { get; set; } 

        /// <summary>
        /// 要打印的待制作商品UID
        /// </summary>
        public IEnumerable<long> PrintPendingOrderItemUids { get; set; }

        /// <summary>
        /// 要打印的小票对象[与PrintPendingOrderItemUids二选一]
        /// </summary>
        public Ticket Ticket { get; set; }

        /// <summary>
        /// 要打印的小票单品[与PrintPendingOrderItemUids二选一]
        /// </summary>
        public IEnumerable<TicketItem> PrintTicketItems { get; set; }

        public int PrintEntry { get; set; }

    }
}
