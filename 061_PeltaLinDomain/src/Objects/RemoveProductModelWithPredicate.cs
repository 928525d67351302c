/*
 * Describes a reduction that finds its target item with a predicate instead of holding the item
 * directly. Once a matching item is found, ToRemove binds it to an item-based request that keeps
 * the same State.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义一个减少商品的参数对象:带匹配器
    /// 使用<see cref="ITicketMgrSelection.DecreaseItemQuantity(RemoveProductModelWithPredicate)"/>领域方法，减一数量
    /// 使用<see cref="ITicketMgrSelection.RemoveItem(RemoveProductModelWithPredicate)"/>领域方法，删除商品项
    /// <seealso cref="RemoveProductModelWithPredicateQuantity"/>
    /// </summary>
    public class RemoveProductModelWithPredicate
    {
        /// <summary>
        /// 被减少商品的查询匹配条件
        /// </summary>
        public Predicate<V_TicketItem> Match { get; set; }

        /// <summary>
        /// 操作状态,对于同一个操作,将有同一个状态
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// 转换成一个删除参数对象
        /// </summary>
        public RemoveProductModel ToRemove(V_TicketItem item)
        {
            // Match is not applied here; the item comes from the caller as given. State is copied
            // so that the item-based request still belongs to the same operation.
            return new PeltaLin.Domain.Objects.RemoveProductModel
            {
                State = State,
                Item = item,
            };
        }
    }
}
