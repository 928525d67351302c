/*
 * Stores a tag record as plain auto-properties with no validation or logic; each property is
 * virtual, so subclasses may override accessors.
 */
namespace PosTouch
{
    internal class UserTicketTag
    {
        public virtual int userId
        {
            get;
            set;
        }
        public virtual long uid
        {
            get;
            set;
        }
        public virtual string name
        {
            get;
            set;
        }
        public virtual int enable
        {
            get;
            set;
        }
        public virtual System.DateTime datetime
        {
            get;
            set;
        }
        /// <summary>
        /// A long, the same type as UserTicketTagGroup.uid.
        /// </summary>
        public virtual long groupUid
        {
            get;
            set;
        }
    }
}
