/*
 * Parameter entity carrying an order uid and whether unlocking is allowed; the constructor sets
 * the uid and turns EnableUnlock on by default.
 */
namespace PeltaLin.HostExtension.Communication.Entity
{
    //说明：这是用于参数传递的实体类，也可叫做模型类。映射业务数据的实体类应写在PosPal.Domain.Objects下
    /// <summary>
    /// 记录编辑状态
    /// </summary>
    public class LockOption
    {
        public LockOption(long orderUid)
        {
            this.OrderUid = orderUid;
            this.EnableUnlock = true;
        }
        /// <summary>
        /// 订单Uid
        /// </summary>
        public long OrderUid { get; set; }

        /// <summary>
        /// 是否允许解锁
        /// </summary>
        public bool EnableUnlock { get; set; }
    }
}
