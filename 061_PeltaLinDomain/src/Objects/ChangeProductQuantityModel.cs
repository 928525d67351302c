/*
 * Describes setting a ticket item to a final quantity. It can turn itself into an increase model
 * or a decrease model, and both carry over the same Item and State.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义修改商品数量的参数对象
    /// </summary>
    public class ChangeProductQuantityModel
    {
        /// <summary>
        /// 被修改的商品项
        /// </summary>
        public V_TicketItem Item { get; set; }

        /// <summary>
        /// 修改后，商品项的最终数量
        /// </summary>
        public decimal NewQuantity { get; set; }

        /// <summary>
        /// 操作状态,对于同一个操作,将有同一个状态
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// The amount to add comes only from the argument. NewQuantity is neither read nor copied,
        /// so for example 3 here adds 3 no matter what NewQuantity holds.
        /// </summary>
        public AddProductQuantityModel ToIncreaseQuantity(decimal changedQuantity) 
        {
            return new AddProductQuantityModel(this) 
            {
                Quantity = changedQuantity
            };
        }

        /// <summary>
        /// This works like the increase case: Quantity is set from the argument, and NewQuantity
        /// plays no part in the decrease model it returns.
        /// </summary>
        public RemoveProductModelWithQuantity ToDecreaseQuantity(decimal changedQuantity)
        {
            return new RemoveProductModelWithQuantity(this)
            {
                Quantity = changedQuantity,
            };
        }
    }
}
