/*
 * A removal request that states how much to take off an item. Its constructors copy Item and State
 * from a change model or a plain removal model.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 定义一个减少商品的参数对象:指定减少的数量
    /// </summary>
    public class RemoveProductModelWithQuantity : RemoveProductModel
    {
        public RemoveProductModelWithQuantity()
        {
        }

        /// <summary>
        /// Quantity is not copied, because the change model holds a final quantity. Callers such as
        /// ToDecreaseQuantity set the amount afterwards.
        /// </summary>
        public RemoveProductModelWithQuantity(ChangeProductQuantityModel changeModel)
        {
            this.Item = changeModel.Item;
            this.State = changeModel.State;
        }

        public RemoveProductModelWithQuantity(RemoveProductModel removeProductModel)
        {
            this.Item = removeProductModel.Item;
            this.State = removeProductModel.State;
        }

        public decimal Quantity { get; set; }
    }
}
