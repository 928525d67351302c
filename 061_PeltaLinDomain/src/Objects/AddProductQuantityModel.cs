/*
 * Carries the data for an increase in a ticket item's quantity: the item, the amount to add and a
 * state object that is shared by one operation.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义增加商品数量的参数对象
    /// </summary>
    public class AddProductQuantityModel
    {
        public AddProductQuantityModel() { }

        /// <summary>
        /// Copies only Item and State. Quantity stays 0 until the caller sets it, as
        /// ToIncreaseQuantity does, because the change model holds a final quantity and not an
        /// amount to add.
        /// </summary>
        public AddProductQuantityModel(ChangeProductQuantityModel changeModel) 
        {
            Item = changeModel.Item;
            State = changeModel.State;
        }

        /// <summary>
        /// 被修改的商品项
        /// </summary>
        public V_TicketItem Item { get; set; }

        /// <summary>
        /// 增加的数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 操作状态,对于同一个操作,将有同一个状态
        /// </summary>
        public object State { get; set; }
    }
}
