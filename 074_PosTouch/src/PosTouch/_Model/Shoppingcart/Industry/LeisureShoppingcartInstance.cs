/*
 * Gives timing products in this cart a default quantity, read from the timing product record with
 * one of two lookups picked by the global take-order mark number.
 */
namespace PosTouch._Model.Shoppingcart.Industry {
    /// <summary>
    /// 文化体育场馆（娱乐，自 3.11 开始，不再区分事业/商业用户类型）购物车实例
    /// </summary>
    public class LeisureShoppingcartInstance : ShoppingcartInstance {

        protected override bool TryGetTimingProductDefaultQuantity(long productUid, out decimal quantity) {

            PeltaLin.Domain.Objects.V_TimingProduct timingProduct;
            // The timingProduct filled here is used below only after this check passes; other
            // products get quantity 0 and false.
            if (false == IsTimingProduct(productUid, out timingProduct)) {
                quantity = 0;
                return false;
            }

            //计时产品的默认数量不能为空，单独处理
            if (0 == PosTouch.GlobalProperty.CURRENTTAKEORDERMARKNO ||
                11 == PosTouch.GlobalProperty.CURRENTTAKEORDERMARKNO) {
                //点菜
                quantity = timingProduct.getCopies(0);
            } else {
                //接待
                quantity = timingProduct.getCopiesByTakeOrder();
            }
            // Every timing product returns true.
            return true;
        }
    }
}
