/*
 * Exception for JSON conversion failures whose Message is prefixed with a Chinese label for
 * serialization when isSerialized is true and for deserialization otherwise.
 */
using System;

namespace PeltaLin.Comm.Serialize
{
    internal class JsonSerializeException : Exception
    {
        private bool isSerialized;
        public JsonSerializeException(bool isSerialized, string message, Exception innerException)
            : base(message, innerException)
        {
            this.isSerialized = isSerialized;
        }

        /// <summary>
        /// Runs message through string.Format, so literal braces in it must be doubled even when no
        /// arguments are passed.
        /// </summary>
        public JsonSerializeException(bool isSerialized, string message, params object[] messageArgs)
            : this(isSerialized, string.Format(message, messageArgs), (Exception)null) { }

        public bool IsSerialized
        {
            get { return isSerialized; }
        }

        public override string Message
        {
            get
            {
                return (isSerialized ? "序列化异常：" : "反序列化异常：") + base.Message;
            }
        }
    }
}
