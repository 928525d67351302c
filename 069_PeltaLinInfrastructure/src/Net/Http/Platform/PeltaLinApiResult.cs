/*
 * Models an API response with a status, an optional error code, one message exposed under three
 * names and a list of extra messages, which GetMessage merges into one string.
 */
using System;
using System.Linq;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http.Platform
{
    [Serializable]
    public class PeltaLinApiResult
    {
        /// <summary>
        /// Backing field shared by Msg, Message and ErrorMsg; assigning any of them changes all
        /// three.
        /// </summary>
        private string errorMsg;
        public PeltaLinApiResponseStatus Status
        {
            get;
            set;
        }

        public string Msg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }

        public string Message
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        public string[] Messages
        {
            get;
            set;
        }
          
        public int? ErrorCode
        {
            get;
            set;
        }
         
        /// <summary>
        /// 将 Message 和 Messages 联合起来作为消息结果返回，忽略末尾 ;
        /// </summary>
        public string GetMessage()
        {
            // For Message "a" and Messages ["b","c"] the result is "a;b;c"; with Messages null it
            // is "a" because the trailing ; is trimmed.
            StringBuilder result = new StringBuilder();
            if (!string.IsNullOrEmpty(Message))
            {
                result.Append(Message);
                result.Append(";");
            }
            if (Messages != null && Messages.Length > 0)
            {
                result.Append(string.Join(";", Messages));
            }
            // TrimEnd removes every trailing ;, including any that end the last entry of Messages.
            return result.ToString().TrimEnd(';');
        }
    }
}
