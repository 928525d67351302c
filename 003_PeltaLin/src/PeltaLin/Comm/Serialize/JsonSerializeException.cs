/*
 * Exception for JSON serialization failures, with a flag that records whether writing or reading
 * failed. The Message getter puts a Chinese label chosen by that flag in front of the base
 * message.
 */
using System;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 序列化和反序列化时发生的异常
    /// </summary>
    class JsonSerializeException : Exception
    {
        private bool isSerialized;
        public JsonSerializeException(bool isSerialized, string message, Exception innerException)
            : base(message, innerException)
        {
            this.isSerialized = isSerialized;
        }
        /// <summary>
        /// Formats the message with string.Format and leaves InnerException null. For example,
        /// ("bad {0}", 5) gives "bad 5".
        /// </summary>
        public JsonSerializeException(bool isSerialized, string message, params object[] messageArgs)
            : this(isSerialized, string.Format(message,messageArgs), (Exception)null)
        { }

        public bool IsSerialized
        {
            get { return isSerialized; }
        }


        public override string Message
        {
            get
            {
                // The label is chosen from isSerialized on every read of Message.
                return (isSerialized ? "序列化异常：" : "反序列化异常：") + base.Message;
            }
        }
    }
}
