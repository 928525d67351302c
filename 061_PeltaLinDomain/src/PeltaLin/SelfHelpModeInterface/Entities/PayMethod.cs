/*
 * Serializable holder for one payment method, pairing a nullable numeric code with a display name;
 * the constructor fills both fields and the properties read and write them with no checks.
 */
using System;

namespace PeltaLin.SelfHelpModeInterface.Entities
{
    /// <summary>
    /// 付款方式类
    /// </summary>
    [Serializable]
    public class PayMethod
    {
        /// <summary>
        /// Null means no code is known; the constructor and setter pass null through unchanged.
        /// </summary>
        private int? payMethodCode;
        private string payMethodName;

        public PayMethod(int? payMethodCode, string payMethodName)
        {
            this.payMethodCode = payMethodCode;
            this.payMethodName = payMethodName;
        }

        /// <summary>
        /// 付款方式编号
        /// </summary>
        public int? PayMethodCode
        {
            get { return payMethodCode; }
            set { payMethodCode = value; }
        }

        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string PayMethodName
        {
            get { return payMethodName; }
            set { payMethodName = value; }
        }
    }
}
