/*
 * Maintains a per-order status record for product orders. CompareOrderStatusIndex compares
 * statuses by their position in the record's index table to decide whether the order may move to a
 * target status. SetApplyRefundState marks an order as having applied for a refund, creating the
 * record from the matching socket order when none exists yet. All storage goes through
 * IProductOrderRepository, resolved from the container on each call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductOrderStatusServices : IProductOrderStatusServices, IBaseServices
    {
        /// <summary>
        /// 根据状态在所有状态中的逻辑状态顺序，比较是否可以设置为目标状态
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool CompareOrderStatusIndex(string orderNo, int status)
        {
            bool result = true;
            IProductOrderRepository repo = ObjectsContainer.GetObject<IProductOrderRepository>(false);
            ProductOrderStatus productOrderStatusModel = repo.GetProductOrderStatusByProductOrderNo(orderNo);
            // Refuses only when a record exists, both the current and the target status appear in
            // DicProductOrderIndex, and the current index is not lower than the target's. Example:
            // with a current index of 3, a target index of 2 or 3 gives false and a target index
            // of 4 gives true. A missing record or an unknown status gives true.
            if (productOrderStatusModel != null && productOrderStatusModel.DicProductOrderIndex.ContainsKey(productOrderStatusModel.Status) && productOrderStatusModel.DicProductOrderIndex.ContainsKey(status) && productOrderStatusModel.DicProductOrderIndex[productOrderStatusModel.Status] >= productOrderStatusModel.DicProductOrderIndex[status])
            {
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// 设置商品订单状态 申请退款
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public bool SetApplyRefundState(string orderNo)
        {
            bool result=false;
            // An empty order number, or no socket order matching it, returns false before anything
            // is written.
            if (string.IsNullOrEmpty(orderNo))
            {
                return result;
            }
            IProductOrderRepository repo = ObjectsContainer.GetObject<IProductOrderRepository>(false);
            //获取商品网单
            SocketOrder socketOrder = repo.GetSocketOrderByWebOrderNo(orderNo);
            if (socketOrder == null)
            {
                return result;
            }
            //获取订单状态
            ProductOrderStatus productOrderStatusModel = repo.GetProductOrderStatusByProductOrderNo(orderNo);
            if (productOrderStatusModel == null)
            {
                // With no record yet, one is built from the socket order and inserted. Otherwise
                // only the refund flag is updated on the existing record, and the result is
                // whatever the repository call returns.
                productOrderStatusModel = GetProductOrderStatus(socketOrder);
                productOrderStatusModel.IsApplyRefund = 1;
                result = repo.Add(productOrderStatusModel);//增
            }
            else
            {
                productOrderStatusModel.IsApplyRefund = 1;
                result = repo.SetIsApplyRefund(productOrderStatusModel);//改
            }
            return result;
        }

        /// <summary>
        /// 将商品网单模型转换为商品订单状态模型
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        public ProductOrderStatus GetProductOrderStatus(SocketOrder socketOrder)
        {
            ProductOrderStatus productOrderStatusModel = new ProductOrderStatus();
            // A null socket order yields an empty model rather than null, so callers can set
            // fields on the result without checking it.
            if (socketOrder == null)
                return productOrderStatusModel;
            productOrderStatusModel.OrderNo = socketOrder.OrderNO;
            productOrderStatusModel.DispatchPlatform = socketOrder.logisticsOrderPlatform;
            productOrderStatusModel.DispatchSyncUid = socketOrder.logisticsOrderUid;
            productOrderStatusModel.DispatchType = socketOrder.logisticsOrderType;
            productOrderStatusModel.Status = socketOrder.State;
            return productOrderStatusModel;
        }
    }
}
