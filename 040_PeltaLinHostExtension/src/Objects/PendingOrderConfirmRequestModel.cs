/*
 * Builds sync-log copies of order-delete requests, singly or in batches. It also defines the batch
 * request and a delete request that carries a coupon add-order model to run with it. The batch
 * Create maps each request through the single Create, so both give the same row-version
 * increments.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 特意分开的类，用于生成主控数据同步日志
    /// </summary>
    public class DeletePendingOrderSyncModel : DeletePendingOrderRequestModel
    {
        /// <summary>
        /// Example: a request with PendingOrderRowVersion 5 and TableStatusRowVersion 8 yields a
        /// copy holding 6 and 9, and the request keeps 5 and 8. ProductStockOccupationDetails is
        /// not copied and stays null.
        /// </summary>
        public static DeletePendingOrderSyncModel Create(DeletePendingOrderRequestModel requestModel)
        {
            return new DeletePendingOrderSyncModel
            {
                PendingOrderUid = requestModel.PendingOrderUid,
                TableStatusUid = requestModel.TableStatusUid,
                Remark = requestModel.Remark,
                PendingOrderRowVersion = requestModel.PendingOrderRowVersion + 1, // 作废时要+1
                TableStatusRowVersion = requestModel.TableStatusRowVersion + 1, // 作废时要+1
            };
        }

        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; }
    }

    public class LorroDorDeletePendingOrderSyncModel : DeletePendingOrderRequestModel
    {
        /// <summary>
        /// Entries keep the order of requestModel.Models. An untouched request has an empty Models
        /// list and so gives an empty DeleteModels. The base delete fields on the wrapper itself
        /// are left at their defaults.
        /// </summary>
        public static LorroDorDeletePendingOrderSyncModel Create(LorroDorDeletePendingOrderRequestModel requestModel)
        {
            var models = new LorroDorDeletePendingOrderSyncModel();
            foreach (var request in requestModel.Models)
            {
                var model = DeletePendingOrderSyncModel.Create(request);
                models.DeleteModels.Add(model);
            }

            return models;
        }

        public List<DeletePendingOrderSyncModel> DeleteModels { get; set; } = new List<DeletePendingOrderSyncModel>();

        /// <summary>
        /// Starts empty. Create never fills it, unlike the per-order list, which starts null.
        /// </summary>
        public List<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; } = new List<ProductStockOccupationDetail>();
    }

    public class LorroDorDeletePendingOrderRequestModel
    {
        public List<DeletePendingOrderRequestModel> Models { get; set; } = new List<DeletePendingOrderRequestModel>();
    }

    public class ThirdCouponDeleteAddPendingOrderRequestModel : DeletePendingOrderRequestModel
    {
        public ThirdCouponPendingOrderRequestModel AddModel { get; set; }
    }
}
