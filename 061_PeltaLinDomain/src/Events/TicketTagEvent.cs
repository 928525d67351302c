/*
 * Declares the ticket tag event with a lazily created shared instance. Its arguments carry the tag
 * operation, the list of chosen tags and a flag that asks for that list to be refreshed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class TicketTagEvent : BaseEvent<TicketTagEventArgs>
    {
        static TicketTagEvent current;
        public new static TicketTagEvent Current
        {
            get
            {
                // The instance is built on first access and reused afterwards.
                if (current == null) current = new TicketTagEvent();
                return current;
            }
        }
        
    }
    public class TicketTagEventArgs : BaseWindowOwner
    {
        public TicketTagEventArgs()
        { }

        /// <summary>
        /// 当前标签操作
        /// </summary>
        public TicketTagOperateEnum OperateEnum { get; set; }

        /// <summary>
        /// 已选标签集合
        /// </summary>
        public List<UserTicketTag> SelectItems { get; set; }

        /// <summary>
        /// 是否刷新SelectItems
        /// </summary>
        public bool IsRefreshSelectItems { get; set; }
    }
}
