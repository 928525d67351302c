/*
 * Holds extra data for a pending order item as one boolean flag.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class PendingOrderItemAdditionalInfo
    {
        /// <summary>
        /// 是否是开台匹配过来的商品
        /// </summary>
        public bool IsOpenTableProduct { get; set; }
    }
}
