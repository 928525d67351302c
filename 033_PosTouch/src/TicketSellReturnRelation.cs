/*
 * Serializable link from a return ticket to the sale ticket it belongs to, with a flag for whether
 * the link was made on this device.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    internal class TicketSellReturnRelation
    {
        public TicketSellReturnRelation()
        {
        }

        /// <summary>
        /// `isLocalDevice` defaults to true here, but the parameterless constructor leaves
        /// `IsLocalDevice` false.
        /// </summary>
        public TicketSellReturnRelation(long ticketUId, long sellTicketUId, bool isLocalDevice = true)
        {
            this.TicketUId = ticketUId;
            this.SellTicketUId = sellTicketUId;
            this.IsLocalDevice = isLocalDevice;
        }

        public bool IsLocalDevice { get; set; }

        public long TicketUId { get; set; }

        public long SellTicketUId { get; set; }
    }
}
