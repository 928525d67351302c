/*
 * Carries a service reminder pushed from the server: the notice text, the size, URL and start
 * position of the H5 window, the message-centre card lines, the action button and the expiry data.
 * Only ActionType adds behaviour beyond storage.
 */
using System;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 系统消息扩展实体,消息的信息已经在服务器确认过，此处信息可以直接使用
    /// </summary>
    public class ServiceReminderMessage
    {
        /// <summary>
        /// Type "1" maps to the renewal label and type "2" to the recharge label. Any other type,
        /// including null, falls back to messageActionButtonName, so type "3" with a button name of
        /// "View" yields "View".
        /// </summary>
        public string ActionType
        {
            get
            {
                switch (type)
                {
                    case "1":
                        return "续费";
                    case "2":
                        return "充值";
                    default:
                        return messageActionButtonName;
                }
            }
        }

        public string name { get; set; }

        public string type { get; set; }

        public bool notify { get; set; }

        public string notifyMessage { get; set; }

        public double windowWidth { get; set; }

        public double windowLength { get; set; }

        public string url { get; set; }

        public bool showMessageCenter { get; set; }

        public string messageActionButtonName { get; set; }

        public string messageCardInfoLines { get; set; }

        public bool notifyH5Window { get; set; }

        public int startupLocation { get; set; }

        public string rest { get; set; }

        public DateTime expire { get; set; }

        public string lifespan { get; set; }
    }
}
