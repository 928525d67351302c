/*
 * Declares storage operations for product order status records, found by order number, product
 * order uid or dispatch uid, with boolean results for writes and existence checks.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface IProductOrderRepository
    {
        bool IsExist(string OrderNo);
        bool Add(ProductOrderStatus productOrderStatus);

        bool ModifyStatusByProductOrderUid(ProductOrderStatus productOrderStatus);

        /// <summary>
        /// isModifySyncUid is optional and is false when the caller leaves it out.
        /// </summary>
        bool ModifyDispatchStatusByProductOrderUid(ProductOrderStatus productOrderStatus, bool isModifySyncUid = false);

        ProductOrderStatus GetProductOrderStatusByProductOrderUid(string orderNo);
        bool IsExistCancelOrder(List<string> lstOrderNo);
        ProductOrderStatus GetProductOrderStatusByDispatchUid(string dispatchUid);
    }
}
