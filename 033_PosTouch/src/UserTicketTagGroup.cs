/*
 * Stores a group record as plain, non-virtual auto-properties; nothing is validated or computed.
 */
namespace PosTouch
{
    internal class UserTicketTagGroup
    {
        public  int userId
        {
            get;
            set;
        }
        public  long uid
        {
            get;
            set;
        }
        public  string name
        {
            get;
            set;
        }
        public  int groupType
        {
            get;
            set;
        }
        /// <summary>
        /// An int rather than a bool, so no range is enforced on it.
        /// </summary>
        public  int isRequired
        {
            get;
            set;
        }
        public  int orderIndex
        {
            get;
            set;
        }

    }
}
