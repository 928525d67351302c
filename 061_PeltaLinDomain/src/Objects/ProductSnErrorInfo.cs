using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品SN码错误信息
    /// </summary>
    [Serializable]
    public class ProductSnErrorInfo
    {
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// SN码
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 错误码 1为重复 2为已经被消费 3为不是有效的sn码
        /// </summary>
        public int state { get; set; }
    }
}
