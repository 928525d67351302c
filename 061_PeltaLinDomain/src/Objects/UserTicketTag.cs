/*
 * Plain ticket tag record keyed by userId and uid with a groupUid. Its members are virtual, so
 * subclasses may override them.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class UserTicketTag
    {
        public virtual int userId { get; set; }

        public virtual long uid { get; set; }

        public virtual String name { get; set; }

        public virtual int enable { get; set; }

        public virtual DateTime datetime { get; set; }

        public virtual long groupUid { get; set; }
    }
}
