/*
 * Names a ticket item to reduce, together with the state object for the operation. It can turn
 * itself into a request that removes exactly one unit.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义一个减少商品的参数对象:指定减少的商品项
    /// 使用<see cref="ITicketMgrSelection.DecreaseItemQuantity(RemoveProductModelWithPredicate)"/>领域方法，减一数量
    /// 使用<see cref="ITicketMgrSelection.RemoveItem(RemoveProductModelWithPredicate)"/>领域方法，删除商品项
    /// </summary>
    public class RemoveProductModel
    {
        /// <summary>
        /// 被减少的商品项
        /// </summary>
        public V_TicketItem Item { get; set; }

        /// <summary>
        /// 操作状态,对于同一个操作,将有同一个状态
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// 转换成一个删除参数对象
        /// </summary>
        public RemoveProductModelWithQuantity ToRemoveOneUnit() 
        {
            // The RemoveProductModelWithQuantity constructor copies Item and State, and the
            // initializer then fixes Quantity at 1, so the one-unit decrease keeps the same
            // operation state.
            return new PeltaLin.Domain.Objects.RemoveProductModelWithQuantity(this) 
            {
                Quantity= 1,
            };
        }
    }
}
