/*
 * Carries the values for an invoice print job, and GetPrintTypeInfo returns a fixed label that
 * names the type.
 */
namespace PeltaLin.Domain.Objects
{
    using System;

    public class ClientPrintData_InvoicePrint : IClientPrintData
    {
        public string GetPrintTypeInfo()
        {
            return "发票小票";
        }

        public string Sn { get; set; }

        public DateTime TicketDateTime { get; set; }

        public decimal TakeMoney { get; set; }

        /// <summary>
        /// lorroDor序号
        /// </summary>
        public string LineUp { get; set; }
        /// <summary>
        /// Nullable, so a job can leave the area unset.
        /// </summary>
        public long? RestaurantAreaUid { get; set; }
        public decimal InvoiceAmount { get;  set; }
    }
}
