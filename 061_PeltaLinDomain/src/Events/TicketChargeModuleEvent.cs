/*
 * Requests the ticket charge module through a lazily created shared event; the args carry one flag
 * that asks for expired, unsettled tickets to be queried.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class TicketChargeModuleEvent : BaseEvent<TicketChargeModuleArgs>
    {
        private static TicketChargeModuleEvent current;
        public static TicketChargeModuleEvent Current
        {
            get
            {
                // Built on first read; after that, the same instance is returned to every caller.
                if (current == null)
                    current = new TicketChargeModuleEvent();
                return current;
            }
        }

    }

    public class TicketChargeModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        public TicketChargeModuleArgs()
        {
        }

        /// <summary>
        /// 查询过期未结单
        /// </summary>
        public bool IsQueryExpiredNoRefund { set; get; }
        #endregion - Constructor -
    }
}
