/*
 * Response shapes for store calls. StoreJsonResult carries a status, messages, a string error code
 * and a nested Oper result with a state, a dirty marker, an error code and takeout timing records.
 * NewStoreJsonResult and NewJsonResult use an int error code. Each class's GetMsg flattens its
 * messages into one semicolon-separated string.
 */
using System;
using System.Linq;
using System.Text;

namespace PosTouch
{
    [Serializable]
    class StoreJsonResult
    {
        private Status status;
        private string[] messages;
        private Oper result;

        public Status Status
        {
            get { return status; }
            set { status = value; }
        }

        public string[] Messages
        {
            get { return messages; }
            set { messages = value; }
        }
        public Oper Result
        {
            get { return result; }
            set { result = value; }
        }


        public string GetMsg()
        {
            // The success check comes first, so a successful result always returns the fixed
            // success text even if Messages is set.
            if (status == Status.success)
            {
                return "成功";
            }
            if (Messages != null)
            {
                // Messages are joined with ';'; ["a","b"] gives "a;b".
                return string.Join(";", Messages);
            }
            // A non-success result with no Messages falls back to the fixed unknown-error text.
            return "未知异常消息";
        }

        /// <summary>
        /// A string here, while NewStoreJsonResult and NewJsonResult use an int error code.
        /// </summary>
        public string ErrorCode { get; set; }

        [Serializable]
        internal class Oper
        {
            string state;

            public string State
            {
                get { return state; }
                set { state = value; }
            }

            /// <summary>
            /// An int rather than a bool, so any value may come back from the server.
            /// </summary>
            public int IsDirty { get; set; }

            public string errorCode { get; set; }

            /// <summary>
            /// 完成订单的外卖时间记录
            /// </summary>
            public OrderCompleteRecord orderCompleteRecord { get; set; }
            /// <summary>
            /// 外卖的后台计时时间记录
            /// </summary>
            public WaimaiTimes waimaiTimes { get; set; }
        }

        /// <summary>
        /// The times are nullable, so a missing time deserializes as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public class WaimaiTimes
        {

            /// <summary>
            /// 预处理开始时间 服务器获取 并更新预处理开始时间
            /// </summary>
            public DateTime? selfTakeAvgPrepareDate { get; set; }
            /// <summary>
            /// 预处理完成时间 服务器获取, 并更新预处理完成的时间 
            /// </summary>
            public DateTime? preparationDate { get; set; }
            /// <summary>
            /// 设备号
            /// </summary>
            public string deviceNumber { get; set; }
            /// <summary>
            /// 此次更新是否成功
            /// </summary>
            public bool isNew { get; set; }
        }

        public class OrderCompleteRecord
        {
            public string deviceNumber { get; set; }

            public bool isNew { get; set; }

            public string sn { get; set; }

            /// <summary>
            /// A 64-bit number, so ticket uids larger than int.MaxValue still fit.
            /// </summary>
            public long ticketUid { get; set; }
        }
    }

    [Serializable]
    class NewStoreJsonResult
    {
        public Status Status { get; set; }

        public string[] Messages { get; set; }

        public int ErrorCode { get; set; }
        /// <summary>
        /// Null or empty Messages give an empty string. TrimEnd removes trailing semicolons, so
        /// ["a","b;"] gives "a;b".
        /// </summary>
        public string GetMsg()
        {
            StringBuilder sb = new StringBuilder();
            if (Messages != null && Messages.Length > 0)
            {
                sb.Append(string.Join(";", Messages));
            }
            return sb.ToString().TrimEnd(';');
        }
    }

    [Serializable]
    class NewJsonResult
    {
        public Status Status { get; set; }

        public string[] Messages { get; set; }

        public string Message { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// Message comes first, then the Messages. "x" with no Messages gives "x", because the
        /// trailing ';' is trimmed; "x" with ["a","b"] gives "x;a;b".
        /// </summary>
        public string GetMsg()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(Message))
            {
                sb.Append(Message);
                sb.Append(";");
            }
            if (Messages != null && Messages.Length > 0)
            {
                sb.Append(string.Join(";", Messages));
            }
            return sb.ToString().TrimEnd(';');
        }
    }
}
