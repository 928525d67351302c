/*
 * Declares the temporary-ticket event with a lazily created shared instance, and arguments that
 * name an operation and one temporary ticket uid.
 */
using PeltaLin.UIKit.Controls;


namespace PeltaLin.Domain.Events
{
    public class TemporaryTicketEvent : BaseEvent<TemporaryTicketEventArgs>
    {
        static TemporaryTicketEvent current;
        /// <summary>
        /// The new modifier hides any inherited Current, so this accessor is used only when the
        /// class is referenced by its own name.
        /// </summary>
        public new static TemporaryTicketEvent Current
        {
            get
            {
                // Created on the first read and returned unchanged on every later read.
                if (current == null) current = new TemporaryTicketEvent();
                return current;
            }
        }

    }
    public class TemporaryTicketEventArgs : BaseWindowOwner
    {
        public TemporaryTicketEventArgs()
        { }

        /// <summary>
        /// 当前暂存单标签操作
        /// </summary>
        public TemporaryTicketOperateEnum OperateEnum { get; set; }

        /// <summary>
        /// 已选标签集合
        /// </summary>
        public long TemporaryTicketUid { get; set; }
    }
}
