/*
 * Adds an amount and a flag for insufficient quantity to the predicate-based removal. It turns
 * into an item-based decrease once the caller gives a matched item.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义一个减少商品的参数对象:带匹配器, 指定减少的具体数量
    /// </summary>
    public class RemoveProductModelWithPredicateQuantity : RemoveProductModelWithPredicate
    {
        /// <summary>
        /// 待减少的商品数量,不能为空
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 如果减少数量时参见了<seealso cref="Quantity"/>, 忽略数量不足的异常
        /// </summary>
        public bool IgnoreInsufficientQuantity {get;set;}

        /// <summary>
        /// 把自己转换成:减少商品数量的参数对象
        /// </summary>
        public RemoveProductModelWithQuantity ToDecreaseQuantity(V_TicketItem item, decimal changedQuantity)
        {
            // Quantity is set from changedQuantity, not from this object's own Quantity, and
            // IgnoreInsufficientQuantity is not carried over. Only Item, State and the given
            // amount reach the result.
            return new RemoveProductModelWithQuantity
            {
                Item = item,
                State = State,
                Quantity = changedQuantity,
            };
        }
    }
}
