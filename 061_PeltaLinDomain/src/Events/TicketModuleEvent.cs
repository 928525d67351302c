/*
 * Declares the ticket module event with a lazily created shared instance. Its arguments carry a
 * ticket uid, a customer, the page type and operation, the products chosen for transfer or refund
 * keyed by a long, the chosen ticket, the ticket items and the uids of the chosen items. The
 * parameterless constructor leaves all of these unset.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class TicketModuleEvent:BaseEvent<TicketModuleArgs>
    {
        static TicketModuleEvent current;
        public new static TicketModuleEvent Current
        {
            get
            {
                // The first read creates the instance and later reads return the same object, so
                // every subscriber and publisher that uses Current shares one event.
                if (current == null) current = new TicketModuleEvent();
                return current;
            }
        }
    }

    public partial class TicketModuleArgs : BaseWindowOwner
    {
        public TicketModuleArgs()
        { }


        /// <summary>
        /// Sets only the customer; the page type, operation and selections still have to be
        /// assigned before the args are used.
        /// </summary>
        public TicketModuleArgs(Customer c)
        {
            customer = c;
        }

        /// <summary>
        /// 购票票据UID
        /// </summary>
        public long ticketUid { get; set; }

        public Customer customer { get; set; }

        /// <summary>
        /// 页面类型
        /// </summary>
        public TicketEnum ticketEnum { get; set; }

        /// <summary>
        /// 购票操作类型
        /// </summary>
        public TicketOperateEnum ticketOperateEnum { get; set; }

        /// <summary>
        /// 选中转入或选中退票的商品
        /// </summary>
        public Dictionary<long, Dictionary<Product, decimal>> DicSelectedProducts { get; set; }

        /// <summary>
        /// 选中转入或选中退票
        /// </summary>
        public TicketAddRequestModel.Ticket selectedTicket { get; set; }

        /// <summary>
        /// 已经选择的商品
        /// </summary>
        public IEnumerable<TicketItem> TicketItems { get; set; }

        /// <summary>
        /// 已经选择的票项集合
        /// </summary>
        public IEnumerable<long> TicketItemSelectedResult { get; set; }
    }
}
